/*
 * Declares the Task-based contract for roles and their links to menus, which are identified by int
 * menu ids. Role members cover add, update and several lookups. Menu members map menus into a
 * role, add or remove a single role-menu link, and list links in either direction, including menu
 * ids narrowed by both role and employee.
 */
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AdministrationModule;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.AdministrationModule.Services
{
    public interface IRoleAppService
    {
        Task<RoleDTO> AddNewRoleAsync(RoleDTO roleDTO, ServiceHeader serviceHeader);

        Task<bool> UpdateRoleAsync(RoleDTO roleDTO, ServiceHeader serviceHeader);

        Task<List<RoleDTO>> FindRolesAsync(ServiceHeader serviceHeader);

        /// <summary>
        /// Returns RoleMenuDTO items rather than RoleDTO, and like FindMenusByRoleId it has no
        /// Async suffix even though it returns a Task.
        /// </summary>
        Task<List<RoleMenuDTO>> FindRolesWithMenuCodes(ServiceHeader serviceHeader);

        /// <summary>
        /// This is the only member in this interface that takes ServiceHeader first rather than
        /// last, so check argument order when calling it.
        /// </summary>
        Task<List<Guid>> FindRolesByMenuCode(ServiceHeader serviceHeader, int menuId);

        Task<PageCollectionInfo<RoleDTO>> FindRolesAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<RoleDTO>> FindRolesAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<RoleDTO> FindRoleAsync(Guid roleId, ServiceHeader serviceHeader);

        /// <summary>
        /// FindRolesAsync is overloaded by parameter type: a string roleName, a List&lt;Guid&gt; of
        /// ids, paging ints, or the header alone each select a different variant.
        /// </summary>
        Task<List<RoleDTO>> FindRolesAsync(string roleName, ServiceHeader serviceHeader);

        Task<List<RoleDTO>> FindRolesAsync(List<Guid> roleIds, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes a MenusInRoleDTO covering a role's menus in one call, whereas
        /// AddNewMenuInRoleAsync and RemoveRoleInMenuAsync each work with a single MenuInRoleDTO.
        /// </summary>
        Task<bool> MapMenusInRoleAsync(MenusInRoleDTO menusInRoleDTO, ServiceHeader serviceHeader);

        Task<MenuInRoleDTO> AddNewMenuInRoleAsync(MenuInRoleDTO menuInRoleDTO, ServiceHeader serviceHeader);

        Task<List<RoleDTO>> FindRolesInMenuAsync(int menuId, ServiceHeader serviceHeader);

        Task<List<int>> FindMenusByRoleId(Guid roleId, ServiceHeader serviceHeader);

        Task<List<int>> FindMenusByRoleIdAndEmployeeIdAsync(Guid roleId, Guid employeeId, ServiceHeader serviceHeader);

        Task<MenuInRoleDTO> FindRoleInMenuAsync(int menuId, Guid roleId, ServiceHeader serviceHeader);

        Task<bool> RemoveRoleInMenuAsync(MenuInRoleDTO menuInRoleDTO, ServiceHeader serviceHeader);

        Task<List<MenuInRoleDTO>> GetMenusForRoleAsync(Guid roleId, ServiceHeader serviceHeader);
    }
}
