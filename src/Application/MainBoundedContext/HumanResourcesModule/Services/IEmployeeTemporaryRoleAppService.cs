/*
 * Declares the contract for employee temporary roles and the system permissions they suppress.
 * Roles are added and updated with a bool result. They are found by id, by employee, in pages with
 * optional text and an int employee filter, or limited to active ones. For one employee, active
 * roles can also be reduced to their names or to suppressed permission types as int codes.
 * Suppressed permissions are read for any number of role ids and updated as a whole collection per
 * role.
 */
using Domain.MainBoundedContext.HumanResourcesModule;
using Infrastructure.Crosscutting.Framework.Utils;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;


namespace Application.MainBoundedContext.HumanResourcesModule.Services
{
    /// <summary>
    /// Provides a unified interface for handling employee temporary role operations.
    /// </summary>
    public interface IEmployeeTemporaryRoleAppService
    {
        bool AddNewEmployeeTemporaryRole(EmployeeTemporaryRoleDTO employeeTemporaryRoleDTO, ServiceHeader serviceHeader);

        bool UpdateEmployeeTemporaryRole(EmployeeTemporaryRoleDTO employeeTemporaryRoleDTO, ServiceHeader serviceHeader);

        List<EmployeeTemporaryRoleDTO> FindEmployeeTemporaryRoles(ServiceHeader serviceHeader);
        
        PageCollectionInfo<EmployeeTemporaryRoleDTO> FindEmployeeTemporaryRoles(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// The employee filter is an int code, not an enum, so any int compiles.
        /// </summary>
        PageCollectionInfo<EmployeeTemporaryRoleDTO> FindEmployeeTemporaryRoles(string text, int employeeFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        
        EmployeeTemporaryRoleDTO FindEmployeeTemporaryRole(Guid employeeTemporaryRoleId, ServiceHeader serviceHeader);

        List<EmployeeTemporaryRoleDTO> FindEmployeeTemporaryRoles(Guid employeeId, ServiceHeader serviceHeader);

        List<EmployeeTemporaryRoleDTO> FindActiveEmployeeTemporaryRoles(Guid employeeId, ServiceHeader serviceHeader);

        List<string> FindActiveEmployeeTemporaryRoleNames(Guid employeeId, ServiceHeader serviceHeader);

        /// <summary>
        /// Permission types come back as int codes rather than DTOs.
        /// </summary>
        List<int> FindActiveEmployeeSuppressedSystemPermissionTypes(Guid employeeId, ServiceHeader serviceHeader);

        /// <summary>
        /// ServiceHeader comes first here because C# requires a params array to be the last
        /// parameter; callers may pass zero, one or many role ids.
        /// </summary>
        List<EmployeeSuppressedPermissionDTO> FindEmployeeSuppressedPermissions(ServiceHeader serviceHeader, params Guid[] employeeTemporaryRoleIds);

        /// <summary>
        /// Takes a whole collection of suppressed permissions for one role in a single call.
        /// </summary>
        bool UpdateEmployeeSuppressedPermissions(Guid employeeTemporaryRoleId, List<EmployeeSuppressedPermissionDTO> employeeSuppressedPermissionCollection, ServiceHeader serviceHeader);
    }
}
