/*
 * Records a system permission type that is withheld under an employee temporary role, together
 * with the reason.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeSuppressedPermissionAgg
{
    public class EmployeeSuppressedPermission : Entity
    {
        public Guid EmployeeTemporaryRoleId { get; set; }

        public int SystemPermissionType { get; set; }

        public string Reason { get; set; }
    }
}
