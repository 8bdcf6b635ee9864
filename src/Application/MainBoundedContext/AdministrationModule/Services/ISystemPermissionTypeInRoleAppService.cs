/*
 * Mirrors the branch permission contract for roles: int system permission types are linked to Guid
 * role ids, with lookups both ways, add, remove and a membership check. All members are Task-based
 * and take a trailing ServiceHeader.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.AdministrationModule.Services
{
    public interface ISystemPermissionTypeInRoleAppService
    {
        Task<List<RoleDTO>> FindRolesBySystemPermissionTypeAsync(int systemPermissionType, ServiceHeader serviceHeader);

        /// <summary>
        /// Returns the permission types as bare ints, while FindSystemPermissionTypesInRoleAsync
        /// returns the full link DTOs for the same role.
        /// </summary>
        Task<List<int>> FindSystemPermissionTypesByRoleIdAsync(Guid roleId, ServiceHeader serviceHeader);

        Task<List<SystemPermissionTypeInRoleDTO>> FindSystemPermissionTypesInRoleAsync(Guid roleId, ServiceHeader serviceHeader);

        Task<bool> AddSystemPermissionTypeInRoleAsync(int systemPermissionType, Guid roleId, ServiceHeader serviceHeader);

        Task<bool> RemoveSystemPermissionTypeInRoleAsync(int systemPermissionType, Guid roleId, ServiceHeader serviceHeader);

        Task<bool> IsSystemPermissionTypeInRoleAsync(int systemPermissionType, Guid roleId, ServiceHeader serviceHeader);
    }
}
