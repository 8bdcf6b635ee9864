/*
 * Calendar event logged for an employee, with a title, description, numeric type, location and
 * remarks. It also holds a date range, a daily time window, a custom schedule, a schedule end and
 * a lock flag.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EventRegisterAgg
{
    public class EventRegister : Entity
    {
        public Guid EmployeeId { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public int Type { get; set; }

        public virtual Duration Duration { get; set; }

        public virtual TimeDuration TimeDuration { get; set; }

        public virtual CustomSchedule CustomSchedule { get; set; }

        public virtual ScheduleEnd ScheduleEnd { get; set; }

        public string Location { get; set; }

        public string Remarks { get; set; }

        /// <summary>
        /// The setter is private, so only Lock and UnLock change this flag, each setting a fixed
        /// value.
        /// </summary>
        public bool IsLocked { get; private set; }

        public void Lock()
        {
            IsLocked = true;
        }

        public void UnLock()
        {
            IsLocked = false;
        }
    }
}
