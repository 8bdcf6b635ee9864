/*
 * Links a permission type, held as an int, to a role named by a string rather than by an id.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.SystemPermissionTypeInRoleAgg
{
    public class SystemPermissionTypeInRole : Entity
    {
        public int SystemPermissionType { get; set; }

        public string RoleName { get; set; }
    }
}
