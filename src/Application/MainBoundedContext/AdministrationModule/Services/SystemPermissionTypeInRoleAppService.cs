/*
 * Manages which system permission types are granted to which roles, stored as link records that
 * hold the role as a string rather than a Guid. Every method that takes a role id converts it with
 * ToString().ToUpper(), so a role is stored and matched in its uppercase hyphenated form. Inserts
 * and lookups find the same rows only because they share this conversion. Writes go through a
 * writable context scope with one save and reads through read-only scopes. Listing the roles for a
 * permission type parses the stored strings back into Guids and hands them to the injected role
 * service, which builds the DTOs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.SystemPermissionTypeInRoleAgg;
using Application.MainBoundedContext.DTO.Extensions;
using Valrezo.EntityFramework.Interfaces;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.AdministrationModule.Services
{
    public class SystemPermissionTypeInRoleAppService : ISystemPermissionTypeInRoleAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<SystemPermissionTypeInRole> _systemPermissionTypeInRoleRepository;
        /// <summary>
        /// Used only by FindRolesBySystemPermissionTypeAsync to turn stored role ids into RoleDTOs.
        /// </summary>
        private readonly IRoleAppService _roleAppService;

        public SystemPermissionTypeInRoleAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<SystemPermissionTypeInRole> systemPermissionTypeInRoleRepository, IRoleAppService roleAppService)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException(nameof(dbContextScopeFactory));
            if (systemPermissionTypeInRoleRepository == null)
                throw new ArgumentNullException(nameof(systemPermissionTypeInRoleRepository));
            if (roleAppService == null)
                throw new ArgumentNullException(nameof(roleAppService));

            _dbContextScopeFactory = dbContextScopeFactory;
            _systemPermissionTypeInRoleRepository = systemPermissionTypeInRoleRepository;
            _roleAppService = roleAppService;
        }

        /// <summary>
        /// Returns true only when a new link is saved. An empty role id, or a pair whose uppercase
        /// role string is already stored, yields false.
        /// </summary>
        public async Task<bool> AddSystemPermissionTypeInRoleAsync(int systemPermissionType, Guid roleId, ServiceHeader serviceHeader)
        {
            if (roleId != Guid.Empty)
            {
                using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                {
                    ISpecification<SystemPermissionTypeInRole> specification =
                        SystemPermissionTypeInRoleSpecifications.SystemPermissionTypeAndRoleName(systemPermissionType, roleId.ToString().ToUpper());
                    var result = await _systemPermissionTypeInRoleRepository.AllMatchingCountAsync(specification, serviceHeader);
                    if (result == 0)
                    {
                        SystemPermissionTypeInRole item = SystemPermissionTypeInRoleFactory.CreateSystemPermissionTypeInRole(systemPermissionType, roleId.ToString().ToUpper());
                        _systemPermissionTypeInRoleRepository.Add(item, serviceHeader);
                        // True whenever the save returns a count of zero or more; it does not
                        // confirm that a row was written.
                        return await dbContextScope.SaveChangesAsync(serviceHeader) >= 0;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Links whose role string parses as a Guid are resolved to roles through the role service.
        /// Link rows holding any other string are dropped.
        /// </summary>
        public async Task<List<RoleDTO>> FindRolesBySystemPermissionTypeAsync(int systemPermissionType, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                ISpecification<SystemPermissionTypeInRole> specification = SystemPermissionTypeInRoleSpecifications.SystemPermissionType(systemPermissionType);
                var result = await _systemPermissionTypeInRoleRepository.AllMatchingAsync(specification, serviceHeader);

                if (result != null && result.Any())
                {
                    Guid guidResult = Guid.Empty;
                    // TryParse only filters the rows, and its out value is not used; Guid.Parse
                    // reads each kept string again. A row holding "ADMIN" is skipped, while an
                    // uppercase Guid string parses normally.
                    List<Guid> listGuids = result.Where(obj => Guid.TryParse(obj.RoleName, out guidResult)).Select(obj => Guid.Parse(obj.RoleName)).ToList();

                    // If no stored string parses, an empty Guid list is still passed to
                    // FindRolesAsync rather than returning early.
                    return await _roleAppService.FindRolesAsync(listGuids, serviceHeader);
                }
                else
                {
                    return new List<RoleDTO>();
                }
            }
        }

        /// <summary>
        /// This has no empty-id guard: an empty Guid is converted to its uppercase string and
        /// queried like any other id.
        /// </summary>
        public async Task<List<int>> FindSystemPermissionTypesByRoleIdAsync(Guid roleId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                ISpecification<SystemPermissionTypeInRole> specification = SystemPermissionTypeInRoleSpecifications.SystemPermissionTypeInRole(roleId.ToString().ToUpper());
                var result = await _systemPermissionTypeInRoleRepository.AllMatchingAsync(specification, serviceHeader);
                if (result != null && result.Any())
                {
                    return result.Select(x => x.SystemPermissionType).ToList();
                }
                else
                {
                    return new List<int>();
                }
            }
        }

        /// <summary>
        /// Returns false for an empty role id without opening a scope. Otherwise it tests whether
        /// any row matches both the type and the uppercase role string.
        /// </summary>
        public async Task<bool> IsSystemPermissionTypeInRoleAsync(int systemPermissionType, Guid roleId, ServiceHeader serviceHeader)
        {
            if (roleId == Guid.Empty)
            {
                return false;
            }

            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                ISpecification<SystemPermissionTypeInRole> specification =
                    SystemPermissionTypeInRoleSpecifications.SystemPermissionTypeAndRoleName(systemPermissionType, roleId.ToString().ToUpper());
                var result = await _systemPermissionTypeInRoleRepository.AllMatchingAsync(specification, serviceHeader);
                return result != null && result.Any();
            }
        }

        /// <summary>
        /// Quita un permiso de sistema asignado a una función
        /// </summary>
        /// <param name="systemPermissionType"></param>
        /// <param name="roleId"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public async Task<bool> RemoveSystemPermissionTypeInRoleAsync(int systemPermissionType, Guid roleId, ServiceHeader serviceHeader)
        {
            if (roleId == Guid.Empty)
            {
                return false;
            }

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                ISpecification<SystemPermissionTypeInRole> specification =
                    SystemPermissionTypeInRoleSpecifications.SystemPermissionTypeAndRoleName(systemPermissionType, roleId.ToString().ToUpper());
                var result = await _systemPermissionTypeInRoleRepository.AllMatchingAsync(specification, serviceHeader);
                if (result != null && result.Any())
                {
                    foreach (SystemPermissionTypeInRole item in result)
                    {
                        // Each matched row is loaded again by Id before removal, and all removals
                        // are committed by the one save after the loop.
                        SystemPermissionTypeInRole systemPermissionTypeInRole = await _systemPermissionTypeInRoleRepository.GetAsync(item.Id, serviceHeader);
                        _systemPermissionTypeInRoleRepository.Remove(systemPermissionTypeInRole, serviceHeader);
                    }
                    return await dbContextScope.SaveChangesAsync(serviceHeader) >= 0;
                }
            }

            // Also reached when nothing matched, so removing a permission the role never had
            // reports false.
            return false;
        }

        /// <summary>
        /// Returns the full link records for a role as DTOs. It uses the same uppercase role string
        /// as FindSystemPermissionTypesByRoleIdAsync and likewise has no empty-id guard.
        /// </summary>
        public async Task<List<SystemPermissionTypeInRoleDTO>> FindSystemPermissionTypesInRoleAsync(Guid roleId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                ISpecification<SystemPermissionTypeInRole> specification = SystemPermissionTypeInRoleSpecifications.SystemPermissionTypeInRole(roleId.ToString().ToUpper());
                var result = await _systemPermissionTypeInRoleRepository.AllMatchingAsync(specification, serviceHeader);
                return result != null && result.Any() ? result.ProjectedAsCollection<SystemPermissionTypeInRoleDTO>() : new List<SystemPermissionTypeInRoleDTO>();
            }
        }
    }
}
