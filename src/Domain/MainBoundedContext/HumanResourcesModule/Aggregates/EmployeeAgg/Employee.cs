/*
 * Employee entity linking a customer record to a branch, a designation and an optional department,
 * with a text-based two-factor flag and a lock state.
 */
using System;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.BranchAgg;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.DesignationAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeAgg
{
    public class Employee : Entity
    {
        public Guid CustomerId { get; set; }

        public virtual Customer Customer { get; set; }

        public Guid BranchId { get; set; }

        public virtual Branch Branch { get; set; }

        public Guid DesignationId { get; set; }

        public virtual Designation Designation { get; set; }

        public Guid? DepartmentId { get; set; }

        public bool EnforceTextBased2FA { get; set; }

        /// <summary>
        /// The setter is private, so only Lock and UnLock change this flag; both are idempotent,
        /// and repeated calls leave the same state.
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
