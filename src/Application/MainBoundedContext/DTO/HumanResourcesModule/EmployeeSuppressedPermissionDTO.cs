/*
 * Names one system permission type, as an int code, that is withheld under an employee temporary
 * role, with a reason. EmployeeSuppressedPermissionDTOEqualityComparer treats two of these as
 * equal by SystemPermissionType alone.
 */
using System;

namespace Application.MainBoundedContext.DTO.HumanResourcesModule
{
    public class EmployeeSuppressedPermissionDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid EmployeeTemporaryRoleId { get; set; }

        public int SystemPermissionType { get; set; }

        public string Reason { get; set; }
    }
}
