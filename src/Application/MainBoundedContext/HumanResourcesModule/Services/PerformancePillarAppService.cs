/*
 * Manages performance pillars with the same validate-then-scope pattern. Reads project repository
 * entities into DTOs inside read-only scopes, and writes build entities through
 * PerformancePillarFactory and save through a writable scope. Adds and updates also keep the
 * combined weight of all pillars at or below 100. For that check they load the current pillars
 * through FindPerformancePillarsAsync before the writable scope is opened. Because that load runs
 * in its own read-only scope, the weight check and the save happen as separate database steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.PerformancePillarAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.HumanResourcesModule.Services
{
    /// <summary>
    /// PerformancePillarAppService
    /// </summary>
    public class PerformancePillarAppService : IPerformancePillarAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<PerformancePillar> _performancePillarRepository;

        public PerformancePillarAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<PerformancePillar> performancePillarRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (performancePillarRepository == null)
                throw new ArgumentNullException("performancePillarRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _performancePillarRepository = performancePillarRepository;
        }

        #region IPerformancePillarAppService Members

        /// <summary>
        /// Returns null for a null DTO. Throws on validation errors or when the weight limit would
        /// be exceeded. Otherwise it returns the saved pillar projected as a DTO.
        /// </summary>
        public async Task<PerformancePillarDTO> AddNewPerformancePillarAsync(PerformancePillarDTO performancePillarDTO,
            ServiceHeader serviceHeader)
        {
            if (performancePillarDTO == null)
                return null;

            performancePillarDTO.ValidateAll();
            if (performancePillarDTO.HasErrors)
                throw new InvalidOperationException(
                    string.Join(Environment.NewLine, performancePillarDTO.ErrorMessages));

            // FindPerformancePillarsAsync returns null when no pillars are stored. For the first
            // pillar the sum check below is therefore skipped, and only the DTO's own validation
            // applies.
            var currentPerformancePillars = await FindPerformancePillarsAsync(serviceHeader);

            if (currentPerformancePillars != null && currentPerformancePillars.Any())
            {
                // Example: existing weights 40 and 35 sum to 75. A new weight of 25 gives exactly
                // 100 and passes, while 30 gives 105 and throws.
                if (performancePillarDTO.Weight + currentPerformancePillars.Sum(x => x.Weight) > 100)
                    throw new InvalidOperationException("Invalid weight!");
            }

            using (var scope = _dbContextScopeFactory.Create())
            {
                var performancePillar = PerformancePillarFactory.CreatePerformancePillar(
                    performancePillarDTO.Description,
                    performancePillarDTO.Weight);

                // Calling either Lock or UnLock in every case makes the new pillar mirror IsLocked
                // exactly.
                if (performancePillarDTO.IsLocked)
                    performancePillar.Lock();
                else
                    performancePillar.UnLock();

                _performancePillarRepository.Add(performancePillar, serviceHeader);
                return await scope.SaveChangesAsync(serviceHeader) >= 0
                    ? performancePillar.ProjectedAs<PerformancePillarDTO>()
                    : null;
            }
        }

        public async Task<PerformancePillarDTO> FindPerformancePillarAsync(Guid performancePillarId,
            ServiceHeader serviceHeader)
        {
            // An empty id returns null without opening a scope.
            if (performancePillarId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var performancePillar = await _performancePillarRepository.GetAsync(performancePillarId, serviceHeader);
                if (performancePillar != null)
                    return performancePillar.ProjectedAs<PerformancePillarDTO>();
                return null;
            }
        }

        /// <summary>
        /// The add and update paths also use this as the source of the weight sum. It returns null
        /// rather than an empty list when nothing is stored.
        /// </summary>
        public async Task<List<PerformancePillarDTO>> FindPerformancePillarsAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var performancePillars = await _performancePillarRepository.GetAllAsync(serviceHeader);
                if (performancePillars != null && performancePillars.Any())
                    return performancePillars.ProjectedAsCollection<PerformancePillarDTO>();
                return null;
            }
        }

        /// <summary>
        /// Text-only search ordered by SequentialId; ItemsCount is copied from the repository's
        /// paged result, and a null paged result yields null.
        /// </summary>
        public async Task<PageCollectionInfo<PerformancePillarDTO>> FindPerformancePillarsAsync(string text,
            int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var dbContextReadOnlyScope = _dbContextScopeFactory.CreateReadOnly())
            {
                var performancePillarSpecification = PerformancePillarSpecifications.FullText(text);

                var order = new List<string> { "SequentialId" };

                var pagedPerformancePillars = await _performancePillarRepository.AllMatchingPagedAsync(
                    performancePillarSpecification, pageIndex, pageSize, order, true, serviceHeader);

                var parsedPerformancePillars = pagedPerformancePillars?.PageCollection.ProjectedAsCollection<PerformancePillarDTO>();

                return pagedPerformancePillars != null
                    ? new PageCollectionInfo<PerformancePillarDTO>
                    {
                        PageCollection = parsedPerformancePillars,
                        ItemsCount = pagedPerformancePillars.ItemsCount
                    }
                    : null;
            }
        }

        /// <summary>
        /// Returns false for a null DTO or an Id with no stored pillar. Throws on validation errors
        /// or when the new total weight would exceed 100.
        /// </summary>
        public async Task<bool> UpdatePerformancePillarAsync(PerformancePillarDTO performancePillarDTO,
            ServiceHeader serviceHeader)
        {
            if (performancePillarDTO == null)
                return false;


            performancePillarDTO.ValidateAll();
            if (performancePillarDTO.HasErrors)
                throw new InvalidOperationException(
                    string.Join(Environment.NewLine, performancePillarDTO.ErrorMessages));

            var currentPerformancePillars = await FindPerformancePillarsAsync(serviceHeader);

            if (currentPerformancePillars != null && currentPerformancePillars.Any())
            {
                // The pillar being updated is removed before summing, so its old weight is not
                // counted alongside its new one. Example: with pillars weighing 60 and 40,
                // updating the 40 pillar to 45 sums to 105 and throws, while keeping it at 40 sums
                // to exactly 100 and passes. If the Id is not in the list, nothing is removed and
                // every stored weight counts.
                var existingPerformancePillar =
                    currentPerformancePillars.FirstOrDefault(x => x.Id == performancePillarDTO.Id);
                if (existingPerformancePillar != null) currentPerformancePillars.Remove(existingPerformancePillar);

                if (performancePillarDTO.Weight + currentPerformancePillars.Sum(x => x.Weight) > 100)
                    throw new InvalidOperationException("Invalid weight!");
            }

            using (var scope = _dbContextScopeFactory.Create())
            {
                // The stored pillar is looked up again inside the writable scope, because the
                // earlier list came from a separate read-only scope.
                var currentPerformancePillar =
                    await _performancePillarRepository.GetAsync(performancePillarDTO.Id, serviceHeader);

                if (currentPerformancePillar != null)
                {
                    // The DTO's description and weight go into a fresh pillar, which the
                    // repository merges into the stored one.
                    var performancePillar = PerformancePillarFactory.CreatePerformancePillar(
                        performancePillarDTO.Description,
                        performancePillarDTO.Weight);

                    if (performancePillarDTO.IsLocked)
                        performancePillar.Lock();
                    else
                        performancePillar.UnLock();

                    _performancePillarRepository.Merge(currentPerformancePillar, performancePillar, serviceHeader);
                    // Reports success when the save result is zero or more.
                    return await scope.SaveChangesAsync(serviceHeader) >= 0;
                }

                return false;
            }
        }

        #endregion
    }
}
