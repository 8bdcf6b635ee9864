/*
 * Manages which system permission types are granted to which branches. Each grant is stored as a
 * link record that pairs a permission type number with a branch id. The add and remove methods
 * open a writable context scope, find existing links through a specification on the pair, and
 * commit with one save. The lookup methods open read-only scopes and query by permission type, by
 * branch, or by both. Each list method returns an empty list rather than null when nothing
 * matches, and the add, check and remove methods return false for an empty branch id without
 * querying.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.DTO.Extensions;
using Valrezo.EntityFramework.Interfaces;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.SystemPermissionTypeInBranchAgg;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.AdministrationModule.Services
{
    public class SystemPermissionTypeInBranchAppService : ISystemPermissionTypeInBranchAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<SystemPermissionTypeInBranch> _systemPermissionTypeInBranchRepository;

        public SystemPermissionTypeInBranchAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<SystemPermissionTypeInBranch> systemPermissionTypeInBranchRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException(nameof(dbContextScopeFactory));
            if (systemPermissionTypeInBranchRepository == null)
                throw new ArgumentNullException(nameof(systemPermissionTypeInBranchRepository));

            _dbContextScopeFactory = dbContextScopeFactory;
            _systemPermissionTypeInBranchRepository = systemPermissionTypeInBranchRepository;
        }

        /// <summary>
        /// Returns true only when a new link is added and saved. Calling it twice with the same
        /// pair, say type 3 and branch B, yields true the first time and false the second, because
        /// the count check then finds the stored row.
        /// </summary>
        public async Task<bool> AddSystemPermissionTypeInBranchAsync(int systemPermissionType, Guid branchId, ServiceHeader serviceHeader)
        {
            if (branchId != Guid.Empty)
            {
                using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                {
                    ISpecification<SystemPermissionTypeInBranch> specification =
                        SystemPermissionTypeInBranchSpecifications.SystemPermissionTypeAndBranchId(systemPermissionType, branchId);
                    // The number of rows already stored for this exact pair decides whether to
                    // insert; any non-zero count skips the insert.
                    var result = await _systemPermissionTypeInBranchRepository.AllMatchingCountAsync(specification, serviceHeader);
                    if (result == 0)
                    {
                        SystemPermissionTypeInBranch item = SystemPermissionTypeInBranchFactory.CreateSystemPermissionTypeInBranch(systemPermissionType, branchId);
                        _systemPermissionTypeInBranchRepository.Add(item, serviceHeader);
                        // The saved count is compared with zero or more, so any save that returns
                        // reports true; the result does not say how many rows changed.
                        return await dbContextScope.SaveChangesAsync(serviceHeader) >= 0;
                    }
                }
            }

            // Reached both for an empty branch id and for a pair that already exists, so the
            // return value cannot tell these cases apart.
            return false;
        }

        /// <summary>
        /// Builds the list from each matching link's Branch, projected into a BranchDTO, so one DTO
        /// is produced per link row.
        /// </summary>
        public async Task<List<BranchDTO>> FindBranchesBySystemPermissionTypeAsync(int systemPermissionType, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                ISpecification<SystemPermissionTypeInBranch> specification = SystemPermissionTypeInBranchSpecifications.SystemPermissionType(systemPermissionType);
                var result = await _systemPermissionTypeInBranchRepository.AllMatchingAsync(specification, serviceHeader);
                if (result != null && result.Any())
                {
                    return result.Select(m => m.Branch).ProjectedAsCollection<BranchDTO>();
                }
                else
                {
                    return new List<BranchDTO>();
                }
            }
        }

        /// <summary>
        /// Unlike the check and remove methods, this has no empty-id guard: an empty branch id is
        /// queried like any other value.
        /// </summary>
        public async Task<List<int>> FindSystemPermissionTypesByBranchIdAsync(Guid branchId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                ISpecification<SystemPermissionTypeInBranch> specification = SystemPermissionTypeInBranchSpecifications.SystemPermissionTypeInBranch(branchId);
                var result = await _systemPermissionTypeInBranchRepository.AllMatchingAsync(specification, serviceHeader);
                if (result != null && result.Any())
                {
                    // Only the permission type numbers are returned, one per matching row.
                    return result.Select(x => x.SystemPermissionType).ToList();
                }
                else
                {
                    return new List<int>();
                }
            }
        }

        /// <summary>
        /// Uses the same branch filter as FindSystemPermissionTypesByBranchIdAsync but maps whole
        /// link records to DTOs instead of extracting the type numbers.
        /// </summary>
        public async Task<List<SystemPermissionTypeInBranchDTO>> FindSystemPermissionTypesInBranchAsync(Guid branchId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                ISpecification<SystemPermissionTypeInBranch> specification = SystemPermissionTypeInBranchSpecifications.SystemPermissionTypeInBranch(branchId);
                var result = await _systemPermissionTypeInBranchRepository.AllMatchingAsync(specification, serviceHeader);
                if (result != null && result.Any())
                {
                    return result.ProjectedAsCollection<SystemPermissionTypeInBranchDTO>();
                }
                else
                {
                    return new List<SystemPermissionTypeInBranchDTO>();
                }
            }
        }

        /// <summary>
        /// Fetches all rows matching the exact type and branch pair and tests for any, rather than
        /// counting as the add method does.
        /// </summary>
        public async Task<bool> IsSystemPermissionTypeInBranchAsync(int systemPermissionType, Guid branchId, ServiceHeader serviceHeader)
        {
            if (branchId == Guid.Empty)
            {
                return false;
            }

            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                ISpecification<SystemPermissionTypeInBranch> specification =
                    SystemPermissionTypeInBranchSpecifications.SystemPermissionTypeAndBranchId(systemPermissionType, branchId);
                var result = await _systemPermissionTypeInBranchRepository.AllMatchingAsync(specification, serviceHeader);
                return result != null && result.Any();
            }
        }

        /// <summary>
        /// Quita un permiso de sistema asignado a una sucursal
        /// </summary>
        /// <param name="systemPermissionType"></param>
        /// <param name="branchId"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public async Task<bool> RemoveSystemPermissionTypeInBranchAsync(int systemPermissionType, Guid branchId, ServiceHeader serviceHeader)
        {
            if (branchId == Guid.Empty)
            {
                return false;
            }

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                ISpecification<SystemPermissionTypeInBranch> specification =
                    SystemPermissionTypeInBranchSpecifications.SystemPermissionTypeAndBranchId(systemPermissionType, branchId);
                var result = await _systemPermissionTypeInBranchRepository.AllMatchingAsync(specification, serviceHeader);
                if (result != null && result.Any())
                {
                    foreach (SystemPermissionTypeInBranch item in result)
                    {
                        // Each matched row is loaded again by its Id through GetAsync, and that
                        // instance is what gets passed to Remove.
                        SystemPermissionTypeInBranch systemPermissionTypeInBranch = await _systemPermissionTypeInBranchRepository.GetAsync(item.Id, serviceHeader);
                        _systemPermissionTypeInBranchRepository.Remove(systemPermissionTypeInBranch, serviceHeader);
                    }
                    // All removals from the loop are committed together by this single save.
                    return await dbContextScope.SaveChangesAsync(serviceHeader) >= 0;
                }
            }

            // Also returned when no link matched, so removing a pair that was never granted
            // reports false.
            return false;
        }
    }
}
