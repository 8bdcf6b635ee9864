/*
 * Links a permission type, held as a plain int, to a branch by its id, with a navigation property
 * to the Branch itself.
 */
using System;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.BranchAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.SystemPermissionTypeInBranchAgg
{
    public class SystemPermissionTypeInBranch : Entity
    {
        public int SystemPermissionType { get; set; }

        public Guid BranchId { get; set; }

        public virtual Branch Branch { get; set; }
    }
}
