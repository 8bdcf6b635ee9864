/*
 * Declares the synchronous contract for temporary access controls tied to employees. A control is
 * found by its own id or by employee id, with separate calls for the active one. Its roles and
 * suppressed permissions are each read per control or through an employee's active control, and
 * are updated as lists. Paged searches can filter by text and an int employeeFilter.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.AdministrationModule.Services
{
    public interface ITemporaryAccessControlAppService
    {
        TemporaryAccessControlDTO AddNewTemporaryAccessControl(TemporaryAccessControlDTO temporaryAccessControlDTO, ServiceHeader serviceHeader);

        bool UpdateTemporaryAccessControl(TemporaryAccessControlDTO temporaryAccessControlDTO, ServiceHeader serviceHeader);

        TemporaryAccessControlDTO FindTemporaryAccessControl(Guid temporaryAccessControlId, ServiceHeader serviceHeader);

        /// <summary>
        /// Has the same signature as FindActiveTemporaryAccessControlByEmployeeId below and differs
        /// from it only in name. Both take an employee id and return one DTO.
        /// </summary>
        TemporaryAccessControlDTO FindTemporaryAccessControlByEmployeeId(Guid employeeId, ServiceHeader serviceHeader);

        TemporaryAccessControlDTO FindActiveTemporaryAccessControlByEmployeeId(Guid employeeId, ServiceHeader serviceHeader);

        PageCollectionInfo<TemporaryAccessControlDTO> FindTemporaryAccessControls(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// employeeFilter is an int rather than a Guid, so it is not the same kind of value as the
        /// employeeId parameters elsewhere in this interface.
        /// </summary>
        PageCollectionInfo<TemporaryAccessControlDTO> FindTemporaryAccessControls(string text, int employeeFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        List<TemporaryAccessControlRoleDTO> FindTemporaryAccessControlRoles(Guid temporaryAccessControlId, ServiceHeader serviceHeader);

        List<TemporaryAccessControlRoleDTO> FindActiveTemporaryAccessControlRolesByEmployeeId(Guid employeeId, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes the control id separately from a full list of role DTOs and returns a bool.
        /// </summary>
        bool UpdateTemporaryAccessControlRoles(Guid temporaryAccessControlId, List<TemporaryAccessControlRoleDTO> temporaryAccessControlRoles, ServiceHeader serviceHeader);

        List<TemporaryAccessControlSuppressedPermissionDTO> FindTemporaryAccessControlSuppressedPermissions(Guid temporaryAccessControlId, ServiceHeader serviceHeader);

        List<TemporaryAccessControlSuppressedPermissionDTO> FindActiveTemporaryAccessControlSuppressedPermissionsByEmployeeId(Guid employeeId, ServiceHeader serviceHeader);

        /// <summary>
        /// Has the same shape as UpdateTemporaryAccessControlRoles, pairing a control id with a
        /// list of suppressed permission DTOs.
        /// </summary>
        bool UpdateTemporaryAccessControlSuppressedPermissions(Guid temporaryAccessControlId, List<TemporaryAccessControlSuppressedPermissionDTO> temporaryAccessControlSuppressedPermissions, ServiceHeader serviceHeader);
    }
}
