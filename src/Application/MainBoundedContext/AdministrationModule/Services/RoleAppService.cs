/*
 * Manages roles and the links between roles and menu ids, mapping entities to and from DTOs for
 * callers. Every method wraps repository work in a DbContext scope from the injected factory:
 * writes use Create and commit with SaveChangesAsync, while reads use CreateReadOnly and let the
 * repository project straight to DTOs. Write methods that take a DTO first project it to a binding
 * model and validate it, throwing before any scope is opened. MapMenusInRoleAsync reconciles the
 * stored links for one menu against a requested set, and FindMenusByRoleIdAndEmployeeIdAsync
 * combines role links with active temporary access grants from the injected
 * TemporaryAccessControlAppService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.RoleAgg;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.MenuInRoleAgg;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using Domain.Seedwork;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;

namespace Application.MainBoundedContext.AdministrationModule.Services
{
    /// <summary>
    /// Implementation of Application Service Interface for Role
    /// </summary>
    public class RoleAppService : IRoleAppService
    {
        #region Ctor & Propertys

        /// <summary>
        /// DbContextScopeFactory injected by IoC container
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;

        // Injected Repositories
        private readonly IRepository<Role> _roleRepository;
        /// <summary>
        /// Holds link entities that pair a role id with a menu id; all menu lookups in this class
        /// go through these links.
        /// </summary>
        private readonly IRepository<MenuInRole> _menuInRoleRepository;

        // Injected Services
        private readonly ITemporaryAccessControlAppService _temporaryAccessControlAppService;

        /// <summary>
        /// Inject dependencies of data repositories, DbContextScopeFactory and TemporaryAccessControlAppService using contructor injection
        /// </summary>
        /// <param name="dbContextScopeFactory">Interface of DbContextScopeFactory injected by IoC container</param>
        public RoleAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<Role> roleRepository,
            IRepository<MenuInRole> menuInRoleRepository,
            ITemporaryAccessControlAppService temporaryAccessControlAppService)
        {
            // Each dependency is checked here so a missing registration fails at construction
            // rather than inside a later call.
            if (dbContextScopeFactory == null)
            {
                throw new ArgumentNullException("dbContextScopeFactory");
            }
            if (roleRepository == null)
            {
                throw new ArgumentNullException("roleRepository");
            }
            if (menuInRoleRepository == null)
            {
                throw new ArgumentNullException("menuInRoleRepository");
            }

            if (temporaryAccessControlAppService == null)
            {
                throw new ArgumentNullException(nameof(temporaryAccessControlAppService));
            }

            this._dbContextScopeFactory = dbContextScopeFactory;
            this._roleRepository = roleRepository;
            this._menuInRoleRepository = menuInRoleRepository;
            _temporaryAccessControlAppService = temporaryAccessControlAppService;
        }

        #endregion Ctor & Propertys

        /// <summary>
        /// Validation runs before the scope opens, so invalid input throws
        /// InvalidOperationException carrying every error message joined by newlines, and nothing
        /// is written. Returns the saved role as a DTO, or null when the save reports no affected
        /// rows.
        /// </summary>
        public async Task<RoleDTO> AddNewRoleAsync(RoleDTO roleDTO, ServiceHeader serviceHeader)
        {
            var validationResult = roleDTO.ProjectedAs<RoleBindingModel>();
            validationResult.ValidateAll();

            if (validationResult.HasErrors)
            {
                throw new InvalidOperationException(string.Join(Environment.NewLine, validationResult.ErrorMessages));
            }

            using (var dbContextScope = this._dbContextScopeFactory.Create())
            {
                var role = RoleFactory.CreateRole(roleDTO.Description);

                // The lock state is set explicitly in both branches, so the stored role follows
                // roleDTO.IsLocked rather than whatever the factory sets by default.
                if (roleDTO.IsLocked)
                    role.Lock();
                else
                    role.UnLock();

                this._roleRepository.Add(role, serviceHeader);

                return await dbContextScope.SaveChangesAsync(serviceHeader) > 0
                    ? role.ProjectedAs<RoleDTO>()
                    : null;
            }
        }

        /// <summary>
        /// Builds a new Role from the DTO and merges its values into the stored role found by
        /// roleDTO.Id. If no role has that Id, nothing is merged, the save affects no rows and the
        /// method returns false.
        /// </summary>
        public async Task<bool> UpdateRoleAsync(RoleDTO roleDTO, ServiceHeader serviceHeader)
        {
            var validationResult = roleDTO.ProjectedAs<RoleBindingModel>();
            validationResult.ValidateAll();

            if (validationResult.HasErrors)
            {
                throw new InvalidOperationException(string.Join(Environment.NewLine, validationResult.ErrorMessages));
            }

            using (var dbContextScope = this._dbContextScopeFactory.Create())
            {
                var originalRole = await _roleRepository.GetAsync(roleDTO.Id, serviceHeader);

                if (originalRole != null)
                {
                    // This role is never added to the repository; it only supplies the values that
                    // Merge copies onto originalRole.
                    var changedRole = RoleFactory.CreateRole(roleDTO.Description);

                    if (roleDTO.IsLocked)
                        changedRole.Lock();
                    else
                        changedRole.UnLock();

                    this._roleRepository.Merge(originalRole, changedRole, serviceHeader);
                }

                return await dbContextScope.SaveChangesAsync(serviceHeader) > 0;
            }
        }

        public async Task<List<RoleDTO>> FindRolesAsync(ServiceHeader serviceHeader)
        {
            // The scope is not kept in a variable, but the await sits inside the using block, so
            // the scope stays open until the query completes and is disposed afterwards.
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                return await this._roleRepository
                    .GetAllAsync<RoleDTO>(serviceHeader);
            }
        }

        public async Task<List<RoleMenuDTO>> FindRolesWithMenuCodes(ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                return await this._menuInRoleRepository
                    .GetAllAsync<RoleMenuDTO>(serviceHeader);
            }
        }

        /// <summary>
        /// Returns the RoleId of every link whose menu is menuId, for example two links for menu 7
        /// with roles A and B give [A, B].
        /// </summary>
        public async Task<List<Guid>> FindRolesByMenuCode(ServiceHeader serviceHeader, int menuId)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var specification = MenuInRoleSpecifications.MenuInRoleWithMenu(menuId);

                return (await this._menuInRoleRepository
                    .AllMatchingAsync<RoleMenuDTO>(specification, serviceHeader))
                    .Select(o => o.RoleId)
                    .ToList();
            }
        }

        /// <summary>
        /// Pages all roles that match the default specification, ordered by the SequentialId
        /// column; pageIndex and pageSize are passed through to the repository unchanged.
        /// </summary>
        public async Task<PageCollectionInfo<RoleDTO>> FindRolesAsync(
            int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var specification = RoleSpecifications.DefaultSpec();

                var sortKeys = new List<string> { "SequentialId" };

                return await this._roleRepository
                    .AllMatchingPagedAsync<RoleDTO>(
                        specification,
                        pageIndex,
                        pageSize,
                        sortKeys,
                        true,
                        serviceHeader);
            }
        }

        /// <summary>
        /// Same paging and SequentialId ordering as the overload above, but filtered by the
        /// full-text specification built from text.
        /// </summary>
        public async Task<PageCollectionInfo<RoleDTO>> FindRolesAsync(
            string text,
            int pageIndex,
            int pageSize,
            ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var specification = RoleSpecifications.FullText(text);

                var sortKeys = new List<string> { "SequentialId" };

                return await this._roleRepository
                    .AllMatchingPagedAsync<RoleDTO>(
                        specification,
                        pageIndex,
                        pageSize,
                        sortKeys,
                        true,
                        serviceHeader);
            }
        }

        public async Task<RoleDTO> FindRoleAsync(Guid roleId, ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                return await this._roleRepository
                    .GetAsync<RoleDTO>(roleId, serviceHeader);
            }
        }

        /// <summary>
        /// Unpaged counterpart of the text search above, returning every role that matches
        /// roleName.
        /// </summary>
        public async Task<List<RoleDTO>> FindRolesAsync(string roleName, ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var specification = RoleSpecifications.FullText(roleName);

                return await this._roleRepository
                    .AllMatchingAsync<RoleDTO>(
                        specification,
                        serviceHeader);
            }
        }

        /// <summary>
        /// Makes the stored links for menusInRoleDTO.MenuId match menusInRoleDTO.MenuInRoles.
        /// Existing and requested entries that the comparer counts as equal are kept, requested
        /// ones not yet stored are added, and stored ones no longer requested are removed. For
        /// example, stored roles {A, B} and requested {B, C} keep B, add C and delete A.
        /// </summary>
        public async Task<bool> MapMenusInRoleAsync(MenusInRoleDTO menusInRoleDTO, ServiceHeader serviceHeader)
        {
            // A null DTO or null list returns false without opening a scope, so an empty list is
            // needed to express a change while null means no change.
            if (menusInRoleDTO == null || menusInRoleDTO.MenuInRoles == null)
            {
                return false;
            }

            using (var dbContextScope = this._dbContextScopeFactory.Create())
            {
                // Uses its own read-only scope, nested inside this write scope; a null result
                // means the menu has no links yet.
                var existingMenuInRole = await GetRolesForMenuAsync(menusInRoleDTO.MenuId, serviceHeader);

                if (existingMenuInRole != null && existingMenuInRole.Any())
                {
                    var oldMenusInRole = from c in existingMenuInRole ?? new List<MenuInRoleDTO>() select c;
                    var newMenusInRole = from c in menusInRoleDTO.MenuInRoles ?? new List<MenuInRoleDTO>() select c;

                    // These LINQ queries are deferred, so the set differences are computed only
                    // when the loops below enumerate them.
                    var commonMenusInRole = oldMenusInRole.Intersect(newMenusInRole, new MenuInRoleDTOEqualityComparer());
                    var distinctMenusInRoleToAdd = newMenusInRole.Except(commonMenusInRole, new MenuInRoleDTOEqualityComparer());
                    var distinctMenusInRoleToDelete = oldMenusInRole.Except(commonMenusInRole, new MenuInRoleDTOEqualityComparer());

                    foreach (var menuInRole in distinctMenusInRoleToAdd)
                    {
                        var menuInRoleToAdd = MenuInRoleFactory.CreateMenuInRole(menuInRole.RoleId, menuInRole.MenuId);
                        this._menuInRoleRepository.Add(menuInRoleToAdd, serviceHeader);
                    }

                    foreach (var menuInRole in distinctMenusInRoleToDelete)
                    {
                        // Each link to delete is found again by role and menu id. Every match is
                        // then loaded by its Id, and that instance is passed to Remove.
                        var specification = MenuInRoleSpecifications.MenuInRoleWithRoleAndMenu(menuInRole.RoleId, menuInRole.MenuId);
                        var menuInRoleToDelete = await _menuInRoleRepository.AllMatchingAsync(specification, serviceHeader);

                        if (menuInRoleToDelete != null && menuInRoleToDelete.Any())
                        {
                            foreach (var menuInRoleDTO in menuInRoleToDelete)
                            {
                                var menuInRoleToClient =
                                    await this._menuInRoleRepository.GetAsync(menuInRoleDTO.Id, serviceHeader);
                                this._menuInRoleRepository.Remove(menuInRoleToClient, serviceHeader);
                            }
                        }
                    }
                }
                else
                {
                    // With no stored links for the menu, every requested entry is added as it
                    // comes, without comparison against other entries.
                    foreach (var menuInRole in menusInRoleDTO.MenuInRoles)
                    {
                        var menuInRoleToAdd = MenuInRoleFactory.CreateMenuInRole(menuInRole.RoleId, menuInRole.MenuId);
                        this._menuInRoleRepository.Add(menuInRoleToAdd, serviceHeader);
                    }
                }

                // Using >= 0 reports success even when nothing changed, for example when the
                // requested set equals the stored one.
                return await dbContextScope.SaveChangesAsync(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Returns null rather than an empty list when the menu has no links; MapMenusInRoleAsync
        /// relies on this null check.
        /// </summary>
        public async Task<List<MenuInRoleDTO>> GetRolesForMenuAsync(int menuId, ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var specification = MenuInRoleSpecifications.MenuInRoleWithMenu(menuId);

                var menusInRoleDb = await this._menuInRoleRepository
                    .AllMatchingAsync(specification, serviceHeader);

                return menusInRoleDb != null && menusInRoleDb.Any()
                    ? menusInRoleDb.ProjectedAsCollection<MenuInRoleDTO>()
                    : null;
            }
        }

        /// <summary>
        /// Same as GetRolesForMenuAsync but keyed by role; returns null when the role has no links,
        /// which FindMenusByRoleId checks for.
        /// </summary>
        public async Task<List<MenuInRoleDTO>> GetMenusForRoleAsync(Guid roleId, ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var specification = MenuInRoleSpecifications.MenuInRoleWithRole(roleId);

                var menusInRoleDb = await this._menuInRoleRepository
                    .AllMatchingAsync(specification, serviceHeader);

                return menusInRoleDb != null && menusInRoleDb.Any()
                    ? menusInRoleDb.ProjectedAsCollection<MenuInRoleDTO>()
                    : null;
            }
        }

        /// <summary>
        /// Validates the DTO as a MenuInRoleBindingModel, then adds a single link without checking
        /// whether the same role and menu pair already exists. Returns the link as a DTO, or null
        /// when the save affects no rows.
        /// </summary>
        public async Task<MenuInRoleDTO> AddNewMenuInRoleAsync(MenuInRoleDTO menuInRoleDTO, ServiceHeader serviceHeader)
        {
            var validationResult = menuInRoleDTO.ProjectedAs<MenuInRoleBindingModel>();
            validationResult.ValidateAll();

            if (validationResult.HasErrors)
            {
                throw new InvalidOperationException(string.Join(Environment.NewLine, validationResult.ErrorMessages));
            }

            using (var dbContextScope = this._dbContextScopeFactory.Create())
            {
                var menuInRole = MenuInRoleFactory.CreateMenuInRole(menuInRoleDTO.RoleId, menuInRoleDTO.MenuId);

                this._menuInRoleRepository.Add(menuInRole, serviceHeader);

                return await dbContextScope.SaveChangesAsync(serviceHeader) > 0
                    ? menuInRole.ProjectedAs<MenuInRoleDTO>()
                    : null;
            }
        }

        /// <summary>
        /// Projects each link for the menu to a DTO and returns its Role. Unlike
        /// GetRolesForMenuAsync, no matches give an empty list, and null is returned only when the
        /// repository itself returns null.
        /// </summary>
        public async Task<List<RoleDTO>> FindRolesInMenuAsync(int menuId, ServiceHeader serviceHeader)
        {
            using (var dbContextScope = this._dbContextScopeFactory.CreateReadOnly())
            {
                var specification = MenuInRoleSpecifications.MenuInRoleWithMenu(menuId);

                var menusInRoleDb = await this._menuInRoleRepository
                    .AllMatchingAsync(specification, serviceHeader);

                if (menusInRoleDb != null)
                {
                    return menusInRoleDb.ProjectedAsCollection<MenuInRoleDTO>().Select(p => p.Role).ToList();
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the menu ids linked to the role, or null when there are none, so callers must
        /// handle null as well as a list.
        /// </summary>
        public async Task<List<int>> FindMenusByRoleId(Guid roleId, ServiceHeader serviceHeader)
        {
            var menusInRoleDb = await GetMenusForRoleAsync(roleId, serviceHeader);

            if (menusInRoleDb != null && menusInRoleDb.Any())
            {
                return menusInRoleDb.Select(x => x.MenuId).ToList();
            }

            return null;
        }

        /// <summary>
        /// Returns only the menus that active temporary roles grant beyond the role's own menus.
        /// For example, own menus {1, 2, 3}, temporary role X with {3, 4} and Y with {4, 5} give
        /// [4, 4, 5], reduced to [4, 5]. Returns null when the employee has no active temporary
        /// roles, and an empty list when those roles add nothing new.
        /// </summary>
        public async Task<List<int>> FindMenusByRoleIdAndEmployeeIdAsync(Guid roleId, Guid employeeId, ServiceHeader serviceHeader)
        {
            var temporaryMenuCodes = new List<int>();
            var temporaryAccessControlRoles = _temporaryAccessControlAppService.FindActiveTemporaryAccessControlRolesByEmployeeId(employeeId, serviceHeader);
            if (temporaryAccessControlRoles != null && temporaryAccessControlRoles.Any())
            {
                // A role with no links yields null, which is replaced by an empty list so Except
                // removes nothing.
                var defaultMenuCodes = await FindMenusByRoleId(roleId, serviceHeader) ?? new List<int>();

                foreach (var acRole in temporaryAccessControlRoles)
                {
                    // RoleId is nullable on temporary grants; entries without a role contribute no
                    // menus.
                    if (acRole.RoleId != null)
                    {
                        var menusByTemporaryRoles = await FindMenusByRoleId((Guid)acRole.RoleId, serviceHeader) ?? new List<int>();

                        // except default menus
                        temporaryMenuCodes.AddRange(menusByTemporaryRoles.Except(defaultMenuCodes));
                    }
                }

                return temporaryMenuCodes?.Distinct().ToList();
            }

            return null;
        }

        /// <summary>
        /// Looks up the link for one role and menu pair and returns the first match as a DTO, or
        /// null when there is none.
        /// </summary>
        public async Task<MenuInRoleDTO> FindRoleInMenuAsync(int menuId, Guid roleId, ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var specification = MenuInRoleSpecifications.MenuInRoleWithRoleAndMenu(roleId, menuId);

                var menusInRoleDb = await this._menuInRoleRepository
                    .AllMatchingAsync(specification, serviceHeader);

                return menusInRoleDb != null && menusInRoleDb.Any()
                    ? (menusInRoleDb.FirstOrDefault().ProjectedAs<MenuInRoleDTO>())
                    : null;
            }
        }

        /// <summary>
        /// Removes every link matching the DTO's role and menu ids and saves only when at least one
        /// was found. It returns true in all cases, including when nothing matched.
        /// </summary>
        public async Task<bool> RemoveRoleInMenuAsync(MenuInRoleDTO menuInRoleDTO, ServiceHeader serviceHeader)
        {
            using (var dbContextScope = this._dbContextScopeFactory.Create())
            {
                var specification = MenuInRoleSpecifications.MenuInRoleWithRoleAndMenu(menuInRoleDTO.RoleId, menuInRoleDTO.MenuId);
                var menuInRoleToDelete = await _menuInRoleRepository.AllMatchingAsync(specification, serviceHeader);

                if (menuInRoleToDelete != null && menuInRoleToDelete.Any())
                {
                    foreach (var menuInRole in menuInRoleToDelete)
                    {
                        this._menuInRoleRepository.Remove(menuInRole, serviceHeader);
                    }

                    await dbContextScope.SaveChangesAsync(serviceHeader);
                }

                return true;
            }
        }

        /// <summary>
        /// A null or empty id list returns an empty list without opening a scope or querying.
        /// </summary>
        public async Task<List<RoleDTO>> FindRolesAsync(List<Guid> roleIds, ServiceHeader serviceHeader)
        {
            if (roleIds == null || !roleIds.Any())
            {
                return new List<RoleDTO>();
            }

            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var specification = RoleSpecifications.RoleWithId(roleIds.ToArray());

                var roles = await _roleRepository.AllMatchingAsync<RoleDTO>(specification, serviceHeader);
                return roles;
            }
        }
    }
}
