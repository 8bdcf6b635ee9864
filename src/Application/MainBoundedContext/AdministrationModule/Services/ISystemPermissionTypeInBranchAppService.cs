/*
 * Declares the Task-based contract that links int system permission types to Guid branch ids. It
 * offers lookups in either direction, add, remove and a membership test, and a ServiceHeader
 * closes each argument list.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.AdministrationModule.Services
{
    public interface ISystemPermissionTypeInBranchAppService
    {
        Task<List<BranchDTO>> FindBranchesBySystemPermissionTypeAsync(int systemPermissionType, ServiceHeader serviceHeader);

        /// <summary>
        /// Returns the link DTOs for a branch, while FindSystemPermissionTypesByBranchIdAsync below
        /// returns only the int permission types.
        /// </summary>
        Task<List<SystemPermissionTypeInBranchDTO>> FindSystemPermissionTypesInBranchAsync(Guid branchId, ServiceHeader serviceHeader);

        Task<List<int>> FindSystemPermissionTypesByBranchIdAsync(Guid branchId, ServiceHeader serviceHeader);

        Task<bool> AddSystemPermissionTypeInBranchAsync(int systemPermissionType, Guid branchId, ServiceHeader serviceHeader);

        Task<bool> RemoveSystemPermissionTypeInBranchAsync(int systemPermissionType, Guid branchId, ServiceHeader serviceHeader);

        Task<bool> IsSystemPermissionTypeInBranchAsync(int systemPermissionType, Guid branchId, ServiceHeader serviceHeader);
    }
}
