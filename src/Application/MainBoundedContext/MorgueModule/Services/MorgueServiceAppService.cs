/*
 * Manages morgue service records and their links to commissions. Writes open a read-write scope
 * from the scope factory, build a fresh domain entity through the factory from the validated DTO,
 * then add or merge it through the repository and save. Reads open a read-only scope and project
 * entities to DTOs. The overloads taking a commission list first save the service, then call
 * UpdateCommissionsAsync in a second scope to replace its commission links. FindCachedCommissions
 * wraps the synchronous FindCommissions in the shared app cache, keyed by application domain and
 * service Id.
 */
namespace Application.MainBoundedContext.MorgueModule.Services
{
    using System;
    using System.Collections.Generic;
    #region Using

    using System.Linq;
    using System.Threading.Tasks;

    using Application.MainBoundedContext.DTO;
    using Application.MainBoundedContext.DTO.AccountsModule;
    using Application.MainBoundedContext.DTO.Extensions;
    using Application.MainBoundedContext.DTO.MorgueModule;

    using Domain.MainBoundedContext.MorgueModule.Aggregates.MorgueServiceAgg;
    using Domain.MainBoundedContext.MorgueModule.Aggregates.MorgueServiceCommissionAgg;
    using Domain.Seedwork;
    using Domain.Seedwork.Specification;

    using Infrastructure.Crosscutting.Framework.Utils;

    using Valrezo.EntityFramework.Interfaces;

    using LazyCache;
    #endregion

    public class MorgueServiceAppService : IMorgueServiceAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<MorgueService> _morgueServiceRepository;
        private readonly IRepository<MorgueServiceCommission> _morgueServiceCommissionRepository;
        private readonly IAppCache _appCache;

        public MorgueServiceAppService(
            IDbContextScopeFactory dbContextScopeFactory,
            IRepository<MorgueService> morgueServiceRepository,
            IRepository<MorgueServiceCommission> morgueServiceCommissionRepository,
            IAppCache appCache)
        {
            // Each dependency is checked up front, so a misconfigured container fails at
            // construction and the methods can use the fields without checks.
            if (dbContextScopeFactory == null)
            {
                throw new ArgumentNullException("dbContextScopeFactory");
            }

            if (morgueServiceRepository == null)
            {
                throw new ArgumentNullException("morgueServiceRepository");
            }

            if (morgueServiceCommissionRepository == null)
            {
                throw new ArgumentNullException("morgueServiceCommissionRepository");
            }

            if (appCache == null)
            {
                throw new ArgumentNullException("appCache");
            }

            _dbContextScopeFactory = dbContextScopeFactory;
            _morgueServiceRepository = morgueServiceRepository;
            _morgueServiceCommissionRepository = morgueServiceCommissionRepository;
            _appCache = appCache;
        }

        /// <summary>
        /// Validates the DTO, creates and saves a new service, and returns the saved entity
        /// projected back to a DTO so the caller receives its Id.
        /// </summary>
        public async Task<MorgueServiceDTO> AddNewMorgueServiceAsync(
            MorgueServiceDTO morgueServiceDTO,
            ServiceHeader serviceHeader)
        {
            // Biding Model Validations
            morgueServiceDTO.ValidateAll();

            // All validation messages are joined with newlines into a single exception message,
            // and nothing is written to the database in that case.
            if (morgueServiceDTO.HasErrors)
            {
                throw new InvalidOperationException(
                    string.Join(Environment.NewLine, morgueServiceDTO.ErrorMessages));
            }

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var morgueService = MorgueServiceFactory.CreateMorgueService(
                    morgueServiceDTO.Description);

                // The factory takes only the description, so the lock state from the DTO is
                // applied explicitly afterwards, in both directions.
                if (morgueServiceDTO.IsLocked)
                {
                    morgueService.Lock();
                }
                else
                {
                    morgueService.UnLock();
                }

                _morgueServiceRepository.Add(morgueService, serviceHeader);

                // The save count is not checked here; the entity is projected only after saving.
                await dbContextScope.SaveChangesAsync(serviceHeader);
                return morgueService.ProjectedAs<MorgueServiceDTO>();
            }
        }

        /// <summary>
        /// Returns true when the service was created, whether or not commissions were given. The
        /// commission links are written in a second scope after the service is already saved, so a
        /// failure there leaves the new service in place without its commissions.
        /// </summary>
        public async Task<bool> AddNewMorgueServiceAsync(
            MorgueServiceDTO morgueServiceDTO,
            List<CommissionDTO> commissionDTOs,
            ServiceHeader serviceHeader)
        {
            var result = await this.AddNewMorgueServiceAsync(morgueServiceDTO, serviceHeader);

            if (result != null)
            {
                // A null or empty list skips the commission step entirely, so the new service
                // starts with no links.
                if (commissionDTOs != null && commissionDTOs.Any())
                {
                    await this.UpdateCommissionsAsync(result.Id, commissionDTOs, serviceHeader);
                }
            }

            return result != null;
        }

        /// <summary>
        /// Returns false when no service has the DTO's Id. Otherwise any non-negative save count
        /// counts as success, including zero rows changed.
        /// </summary>
        public async Task<bool> UpdateMorgueServiceAsync(
            MorgueServiceDTO morgueServiceDTO,
            ServiceHeader serviceHeader)
        {
            // Biding Model Validations
            morgueServiceDTO.ValidateAll();
            if (morgueServiceDTO.HasErrors)
            {
                throw new InvalidOperationException(
                    string.Join(Environment.NewLine, morgueServiceDTO.ErrorMessages));
            }

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var persisted = await _morgueServiceRepository.GetAsync(
                    morgueServiceDTO.Id, serviceHeader);

                if (persisted != null)
                {
                    // A new entity is built from the DTO and handed to the repository's Merge
                    // together with the loaded one, so the DTO's values reach the database only
                    // through that merge.
                    var morgueService = MorgueServiceFactory.CreateMorgueService(
                        morgueServiceDTO.Description);

                    if (morgueServiceDTO.IsLocked)
                    {
                        morgueService.Lock();
                    }
                    else
                    {
                        morgueService.UnLock();
                    }

                    _morgueServiceRepository.Merge(persisted, morgueService, serviceHeader);
                    return await dbContextScope.SaveChangesAsync(serviceHeader) >= 0;
                }

                return false;
            }
        }

        /// <summary>
        /// Unlike the add overload, commissions are touched only when the service update succeeded.
        /// A null or empty list leaves existing links unchanged, whereas calling
        /// UpdateCommissionsAsync directly with an empty list removes them all.
        /// </summary>
        public async Task<bool> UpdateMorgueServiceAsync(
            MorgueServiceDTO morgueServiceDTO,
            List<CommissionDTO> commissionDTOs,
            ServiceHeader serviceHeader)
        {
            var result = await this.UpdateMorgueServiceAsync(morgueServiceDTO, serviceHeader);

            if (result)
            {
                if (commissionDTOs != null && commissionDTOs.Any())
                {
                    await this.UpdateCommissionsAsync(
                        morgueServiceDTO.Id, commissionDTOs, serviceHeader);
                }
            }

            return result;
        }

        public async Task<List<MorgueServiceDTO>> FindMorgueServicesAsync(
            ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var morgueServices = await _morgueServiceRepository.GetAllAsync(serviceHeader);
                // An empty result is returned as null rather than as an empty list, so callers
                // must check for null.
                if (morgueServices != null && morgueServices.Any())
                {
                    return morgueServices.ProjectedAsCollection<MorgueServiceDTO>();
                }

                return null;
            }
        }

        /// <summary>
        /// Pages through the services matching the default specification, ordered by SequentialId.
        /// </summary>
        public async Task<PageCollectionInfo<MorgueServiceDTO>> FindMorgueServicesAsync(
            int pageIndex,
            int pageSize,
            ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = MorgueServiceSpecifications.DefaultSpec();
                var sortingOptions = new List<string> { "SequentialId" };
                var page = await _morgueServiceRepository.AllMatchingPagedAsync(
                        specification, pageIndex, pageSize, sortingOptions, true, serviceHeader);

                // A null page from the repository yields null; otherwise the page's entities are
                // projected and wrapped together with the repository's item count.
                if (page != null)
                {
                    var morgueServiceDTOs = page.PageCollection.ProjectedAsCollection<MorgueServiceDTO>();
                    var totalItemsCount = page.ItemsCount;
                    return new PageCollectionInfo<MorgueServiceDTO>
                    {
                        PageCollection = morgueServiceDTOs,
                        ItemsCount = totalItemsCount
                    };
                }
                return null;
            }
        }

        public async Task<PageCollectionInfo<MorgueServiceDTO>> FindMorgueServicesAsync(
            string text,
            int pageIndex,
            int pageSize,
            ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Uses the same paging and ordering as the overload above, but filters by the
                // full-text specification built from text.
                var specification = MorgueServiceSpecifications.FullText(text);
                var sortingOptions = new List<string> { "SequentialId" };
                var page = await _morgueServiceRepository.AllMatchingPagedAsync(
                        specification, pageIndex, pageSize, sortingOptions, true, serviceHeader);

                if (page != null)
                {
                    var morgueServiceDTOs = page.PageCollection.ProjectedAsCollection<MorgueServiceDTO>();
                    var totalItemsCount = page.ItemsCount;
                    return new PageCollectionInfo<MorgueServiceDTO>
                    {
                        PageCollection = morgueServiceDTOs,
                        ItemsCount = totalItemsCount
                    };
                }
                return null;
            }
        }

        public async Task<MorgueServiceDTO> FindMorgueServiceAsync(
            Guid morgueServiceId,
            ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var morgueService = await _morgueServiceRepository.GetAsync(morgueServiceId, serviceHeader);
                if (morgueService != null)
                {
                    return morgueService.ProjectedAs<MorgueServiceDTO>();
                }

                return null;
            }
        }

        /// <summary>
        /// Loads the link rows for one service, projects each one to MorgueServiceCommissionDTO and
        /// keeps only its Commission, so the result lists commissions rather than link records. A
        /// null repository result gives null, and an empty one gives an empty list.
        /// </summary>
        public async Task<List<CommissionDTO>> FindCommissionsAsync(
            Guid morgueServiceId,
            ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = MorgueServiceCommissionSpecifications.MorgueServiceCommissionWithMorgueServiceId(morgueServiceId);
                var morgueServiceCommissions = await _morgueServiceCommissionRepository.AllMatchingAsync(specification, serviceHeader);

                if (morgueServiceCommissions != null)
                {
                    return morgueServiceCommissions.ProjectedAsCollection<MorgueServiceCommissionDTO>()
                        .Select(p => p.Commission).ToList();
                }

                return null;
            }
        }

        /// <summary>
        /// Synchronous twin of FindCommissionsAsync, with the same filtering and projection.
        /// FindCachedCommissions uses it as the cache's factory delegate.
        /// </summary>
        public List<CommissionDTO> FindCommissions(
            Guid morgueServiceId,
            ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = MorgueServiceCommissionSpecifications.MorgueServiceCommissionWithMorgueServiceId(morgueServiceId);
                var tariffCommissions = _morgueServiceCommissionRepository.AllMatching(specification, serviceHeader);

                if (tariffCommissions != null)
                {
                    return tariffCommissions.ProjectedAsCollection<MorgueServiceCommissionDTO>()
                        .Select(p => p.Commission).ToList();
                }

                return null;
            }
        }

        public List<CommissionDTO> FindCachedCommissions(
            Guid morgueServiceId,
            ServiceHeader serviceHeader)
        {
            // The key combines the application domain name and the Id in "D" format. For example,
            // domain demo and Id 3f2504e0-4f89-11d3-9a0c-0305e82c3301 give
            // demo_CommissionsByMorgueService_3f2504e0-4f89-11d3-9a0c-0305e82c3301, so entries for
            // different application domains stay separate. The database is queried only when the
            // key is not already cached.
            return _appCache.GetOrAdd($"{serviceHeader.ApplicationDomainName}_CommissionsByMorgueService_{morgueServiceId.ToString("D")}",
                () => { return this.FindCommissions(morgueServiceId, serviceHeader); });
        }

        /// <summary>
        /// Replaces the full set of commission links for a service. A null list returns false
        /// without any database work, while an empty list removes every existing link and adds
        /// none.
        /// </summary>
        public async Task<bool> UpdateCommissionsAsync(
            Guid morgueServiceId,
            List<CommissionDTO> commissions,
            ServiceHeader serviceHeader)
        {
            if (commissions != null)
            {
                using (var dbContextScope = _dbContextScopeFactory.Create())
                {
                    var persisted = await _morgueServiceRepository.GetAsync(morgueServiceId, serviceHeader);

                    // An unknown service Id returns false before any link is removed.
                    if (persisted != null)
                    {
                        //Clear current items
                        var specification = MorgueServiceCommissionSpecifications.MorgueServiceCommissionWithMorgueServiceId(morgueServiceId);
                        var itemsToDelete = await _morgueServiceCommissionRepository.AllMatchingAsync(specification, serviceHeader);
                        if (itemsToDelete != null)
                        {
                            // Removals are only staged here; the single save below commits them
                            // together with the new links.
                            itemsToDelete.ForEach(x =>
                            {
                                _morgueServiceCommissionRepository.Remove(x, serviceHeader);
                            });
                        }

                        //Save new items
                        if (commissions.Any())
                        {
                            // Each entry adds one link built from the persisted service Id and the
                            // commission's Id, so a repeated commission Id produces one link per
                            // occurrence.
                            foreach (var item in commissions)
                            {
                                var morgueServiceCommission = MorgueServiceCommissionFactory.CreateMorgueServiceCommission(
                                    persisted.Id, item.Id);
                                _morgueServiceCommissionRepository.Add(morgueServiceCommission, serviceHeader);
                            }
                        }

                        // Success means a non-negative change count, so a save that changed
                        // nothing still returns true.
                        return await dbContextScope.SaveChangesAsync(serviceHeader) >= 0;
                    }

                    return false;
                }
            }

            return false;
        }

    }
}
