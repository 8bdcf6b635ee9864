/*
 * Temporary role granted to an employee for a date range and a daily time window, with a reason,
 * record status, remarks and a lock flag.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeTemporaryRoleAgg
{
    public class EmployeeTemporaryRole : Entity
    {
        public Guid EmployeeId { get; set; }

        public string RoleName { get; set; }

        public virtual Duration Duration { get; set; }

        public virtual TimeDuration TimeDuration { get; set; }

        public string Reason { get; set; }

        public byte RecordStatus { get; set; }

        public string Remarks { get; set; }

        /// <summary>
        /// This flag changes only through Lock and UnLock, and a locked role is left out of the
        /// active-role filter.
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
