/*
 * Turns performance objective DTOs into domain entities for writes, and projects stored entities
 * back into DTOs for reads. Writes validate the DTO first. They then open a writable DbContext
 * scope, build the entity through PerformanceObjectiveFactory, set its lock state from IsLocked
 * and persist through the scope's SaveChangesAsync. Reads open read-only scopes and query the
 * injected repository. Both paged searches follow one pattern: build a specification, order by
 * SequentialId, then wrap the projected page together with the repository's item count. Lookups
 * that find nothing return null rather than an empty result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.PerformanceObjectiveAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.HumanResourcesModule.Services
{
    /// <summary>
    /// PerformanceObjectiveAppService
    /// </summary>
    public class PerformanceObjectiveAppService : IPerformanceObjectiveAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<PerformanceObjective> _performanceObjectiveRepository;

        /// <summary>
        /// Both dependencies are required, and a null argument throws at construction. Later calls
        /// therefore never run against a missing scope factory or repository.
        /// </summary>
        public PerformanceObjectiveAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<PerformanceObjective> performanceObjectiveRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (performanceObjectiveRepository == null)
                throw new ArgumentNullException("performanceObjectiveRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _performanceObjectiveRepository = performanceObjectiveRepository;
        }

        #region IPerformanceObjectiveAppService Members

        /// <summary>
        /// Returns null for a null DTO. Throws InvalidOperationException with every validation
        /// message, one per line, when the DTO is invalid. Otherwise it returns the saved entity
        /// projected back into a DTO, so the caller gets the entity's state rather than its own
        /// input object.
        /// </summary>
        public async Task<PerformanceObjectiveDTO> AddNewPerformanceObjectiveAsync(
            PerformanceObjectiveDTO performanceObjectiveDTO, ServiceHeader serviceHeader)
        {
            if (performanceObjectiveDTO == null)
                return null;

            performanceObjectiveDTO.ValidateAll();
            if (performanceObjectiveDTO.HasErrors)
                throw new InvalidOperationException(
                    string.Join(Environment.NewLine, performanceObjectiveDTO.ErrorMessages));

            // The Add and the save both run inside this one writable scope, and the scope's
            // SaveChangesAsync is the step that is awaited to persist the new objective.
            using (var scope = _dbContextScopeFactory.Create())
            {
                var performanceObjective = PerformanceObjectiveFactory.CreatePerformanceObjective(
                    performanceObjectiveDTO.PerformancePillarId, performanceObjectiveDTO.EmployeeId,
                    performanceObjectiveDTO.Description);

                // The lock state is not a factory argument, so it is applied afterwards. Calling
                // either Lock or UnLock in every case makes the entity mirror IsLocked exactly.
                if (performanceObjectiveDTO.IsLocked)
                    performanceObjective.Lock();
                else
                    performanceObjective.UnLock();

                _performanceObjectiveRepository.Add(performanceObjective, serviceHeader);
                // A save result of zero or more yields the projected DTO; any other result yields
                // null.
                return await scope.SaveChangesAsync(serviceHeader) >= 0
                    ? performanceObjective.ProjectedAs<PerformanceObjectiveDTO>()
                    : null;
            }
        }

        public async Task<PerformanceObjectiveDTO> FindPerformanceObjectiveAsync(Guid performanceObjectiveId,
            ServiceHeader serviceHeader)
        {
            // An empty id returns null at once, without opening a scope or querying the
            // repository.
            if (performanceObjectiveId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var performanceObjective =
                    await _performanceObjectiveRepository.GetAsync(performanceObjectiveId, serviceHeader);
                if (performanceObjective != null)
                    return performanceObjective.ProjectedAs<PerformanceObjectiveDTO>();
                return null;
            }
        }

        /// <summary>
        /// Returns null, not an empty list, when the repository yields null or no rows, so callers
        /// must null-check before iterating.
        /// </summary>
        public async Task<List<PerformanceObjectiveDTO>> FindPerformanceObjectivesAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var performanceObjectives = await _performanceObjectiveRepository.GetAllAsync(serviceHeader);
                if (performanceObjectives != null && performanceObjectives.Any())
                    return performanceObjectives.ProjectedAsCollection<PerformanceObjectiveDTO>();
                return null;
            }
        }


        /// <summary>
        /// Matches on free text plus an integer filter that is passed unchanged to
        /// PerformanceObjectiveSpecifications.FullText, with results ordered by SequentialId. The
        /// returned ItemsCount is copied from the repository's paged result, not counted from the
        /// projected page.
        /// </summary>
        public async Task<PageCollectionInfo<PerformanceObjectiveDTO>> FindPerformanceObjectivesAsync(string text,
            int performanceObjectiveFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var dbContextReadOnlyScope = _dbContextScopeFactory.CreateReadOnly())
            {
                var performanceObjectiveSpecification = PerformanceObjectiveSpecifications.FullText(text,
                    performanceObjectiveFilter);

                var order = new List<string> { "SequentialId" };

                var pagedPerformanceObjective = await _performanceObjectiveRepository.AllMatchingPagedAsync(
                    performanceObjectiveSpecification, pageIndex, pageSize, order, true, serviceHeader);

                // The null-conditional projection avoids dereferencing a null paged result; that
                // case is then reported by returning null below.
                var parsedPerformanceObjective = pagedPerformanceObjective?.PageCollection.ProjectedAsCollection<PerformanceObjectiveDTO>();

                return pagedPerformanceObjective != null
                    ? new PageCollectionInfo<PerformanceObjectiveDTO>
                    {
                        PageCollection = parsedPerformanceObjective,
                        ItemsCount = pagedPerformanceObjective.ItemsCount
                    }
                    : null;
            }
        }

        /// <summary>
        /// Follows the same paging flow as the text-and-filter overload, but the specification
        /// combines the text with a match on one employee's id.
        /// </summary>
        public async Task<PageCollectionInfo<PerformanceObjectiveDTO>> FindPerformanceObjectivesAsync(Guid employeeId,
            string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var dbContextReadOnlyScope = _dbContextScopeFactory.CreateReadOnly())
            {
                var performanceObjectiveSpecification =
                    PerformanceObjectiveSpecifications.FullTextWithEmployeeId(employeeId, text);

                var order = new List<string> { "SequentialId" };

                var pagedPerformanceObjective = await _performanceObjectiveRepository.AllMatchingPagedAsync(
                    performanceObjectiveSpecification, pageIndex, pageSize, order, true, serviceHeader);

                var parsedPerformanceObjective = pagedPerformanceObjective?.PageCollection.ProjectedAsCollection<PerformanceObjectiveDTO>();

                return pagedPerformanceObjective != null
                    ? new PageCollectionInfo<PerformanceObjectiveDTO>
                    {
                        PageCollection = parsedPerformanceObjective,
                        ItemsCount = pagedPerformanceObjective.ItemsCount
                    }
                    : null;
            }
        }

        /// <summary>
        /// Returns false for a null DTO or when no stored objective has the DTO's Id. Throws on
        /// validation errors in the same way as the add path.
        /// </summary>
        public async Task<bool> UpdatePerformanceObjectiveAsync(PerformanceObjectiveDTO performanceObjectiveDTO,
            ServiceHeader serviceHeader)
        {
            if (performanceObjectiveDTO == null)
                return false;

            performanceObjectiveDTO.ValidateAll();
            if (performanceObjectiveDTO.HasErrors)
                throw new InvalidOperationException(
                    string.Join(Environment.NewLine, performanceObjectiveDTO.ErrorMessages));

            using (var scope = _dbContextScopeFactory.Create())
            {
                // The stored entity is loaded inside the writable scope, so the merge and the save
                // below act within the same scope.
                var currentPerformanceObjective =
                    await _performanceObjectiveRepository.GetAsync(performanceObjectiveDTO.Id, serviceHeader);

                if (currentPerformanceObjective != null)
                {
                    // Rather than changing the loaded entity field by field, a fresh entity is
                    // built from the DTO and handed to the repository's Merge together with the
                    // stored one.
                    var performanceObjective = PerformanceObjectiveFactory.CreatePerformanceObjective(
                        performanceObjectiveDTO.PerformancePillarId, performanceObjectiveDTO.EmployeeId,
                        performanceObjectiveDTO.Description);

                    if (performanceObjectiveDTO.IsLocked)
                        performanceObjective.Lock();
                    else
                        performanceObjective.UnLock();

                    _performanceObjectiveRepository.Merge(currentPerformanceObjective, performanceObjective,
                        serviceHeader);
                    // Reports success when the save result is zero or more.
                    return await scope.SaveChangesAsync(serviceHeader) >= 0;
                }

                return false;
            }
        }

        #endregion
    }
}
