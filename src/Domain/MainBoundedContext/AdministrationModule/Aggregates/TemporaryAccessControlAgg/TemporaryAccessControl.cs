/*
 * A time-limited grant for one employee at one branch under one designation, each held both as an
 * id and as a navigation property. The grant applies over a date Duration and a daily
 * TimeDuration. It also carries a reason, remarks, a byte record status and a lock flag.
 */
using System;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.BranchAgg;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.DesignationAgg;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.TemporaryAccessControlAgg
{
    public class TemporaryAccessControl : Entity
    {
        public Guid EmployeeId { get; set; }

        public virtual Employee Employee { get; set; }

        public Guid BranchId { get; set; }

        public virtual Branch Branch { get; set; }

        public Guid DesignationId { get; set; }

        public virtual Designation Designation { get; set; }

        public virtual Duration Duration { get; set; }

        public virtual TimeDuration TimeDuration { get; set; }

        public string Reason { get; set; }

        public byte RecordStatus { get; set; }

        public string Remarks { get; set; }

        /// <summary>
        /// Only Lock and UnLock change this flag, because its setter is private; a locked entry is
        /// excluded by the active-entry predicate.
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
