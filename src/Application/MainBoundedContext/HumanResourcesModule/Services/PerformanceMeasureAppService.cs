/*
 * Validates, stores, loads and updates performance measures, turning domain entities into DTOs on
 * the way out. Writes run inside a unit of work from the scope factory and are saved with
 * SaveChangesAsync, while reads use read-only scopes. Before an add or an update,
 * EvaluateWeightAsync looks up the pillar through the pillar service. It then sums the weights of
 * the employee's other measures under that pillar, using this class's own pillar-and-employee
 * query, and refuses the write if the total would exceed the pillar's weight. The DTO's lock flag
 * is applied to each newly built entity before it is added or merged.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.PerformanceMeasureAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Application.MainBoundedContext.HumanResourcesModule.Services
{
    /// <summary>
    /// Each public method opens its own scope. Each public method returns null or false for a miss
    /// instead of throwing, except where validation or the weight rule fails.
    /// </summary>
    public class PerformanceMeasureAppService : IPerformanceMeasureAppService
    {
        /// <summary>
        /// Create gives the writable unit of work used by add and update. CreateReadOnly wraps
        /// every lookup.
        /// </summary>
        readonly IDbContextScopeFactory _dbContextScopeFactory;
        readonly IRepository<PerformanceMeasure> _performanceMeasureRepository;
        readonly IPerformanceObjectiveAppService _performanceObjectiveAppService;
        readonly IPerformancePillarAppService _performancePillarAppService;

        /// <summary>
        /// Any null dependency is rejected with an ArgumentNullException naming that parameter, so
        /// the fields are never null after construction.
        /// </summary>
        public PerformanceMeasureAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<PerformanceMeasure> performanceMeasureRepository, IPerformanceObjectiveAppService performanceObjectiveAppService, IPerformancePillarAppService performancePillarAppService)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (performanceMeasureRepository == null)
                throw new ArgumentNullException("performanceMeasureRepository");

            if (performanceObjectiveAppService == null)
                throw new ArgumentNullException("performanceObjectiveAppService");

            if(performancePillarAppService == null)
                throw new ArgumentNullException("performancePillarAppService");

            this._dbContextScopeFactory = dbContextScopeFactory;
            this._performanceMeasureRepository = performanceMeasureRepository;
            this._performanceObjectiveAppService = performanceObjectiveAppService;
            this._performancePillarAppService = performancePillarAppService;
        }

        /// <summary>
        /// Returns null for a null DTO. Throws InvalidOperationException with every validation
        /// message joined by newlines, or when the pillar weight would be exceeded. Otherwise
        /// returns a DTO projected from the saved entity.
        /// </summary>
        public async Task<PerformanceMeasureDTO> AddNewPerformanceMeasureAsync(PerformanceMeasureDTO performanceMeasureDTO, ServiceHeader serviceHeader)
        {
            if (performanceMeasureDTO == null)
                return null;

            performanceMeasureDTO.ValidateAll();

            if (performanceMeasureDTO.HasErrors)
            {
                throw new InvalidOperationException(String.Join(Environment.NewLine, performanceMeasureDTO.ErrorMessages));
            }

            // The weight rule is checked before the writable scope is opened, so a rejected
            // measure is never handed to the repository.
            await EvaluateWeightAsync(performanceMeasureDTO, serviceHeader);

            using (var uow = this._dbContextScopeFactory.Create())
            {
                var performanceMeasure = PerformanceMeasureFactory.CreatePerformanceMeasure(performanceMeasureDTO.EmployeeAppraisalPeriodId, performanceMeasureDTO.PerformanceObjectiveId, performanceMeasureDTO.Description
                                                                                , performanceMeasureDTO.Target, performanceMeasureDTO.Weight, performanceMeasureDTO.AnswerType);  
                               
                // The lock state is set explicitly in both branches, so the entity always mirrors
                // the DTO's IsLocked value.
                if (performanceMeasureDTO.IsLocked)
                {
                    performanceMeasure.Lock();
                }
                else
                {
                    performanceMeasure.UnLock();
                }

                this._performanceMeasureRepository.Add(performanceMeasure, serviceHeader);

                // Any non-negative save count, including zero, yields the projected DTO. Only a
                // negative count gives null.
                var result = await uow.SaveChangesAsync(serviceHeader) >= 0 ? performanceMeasure.ProjectedAs<PerformanceMeasureDTO>() : null;

                return result;
            }
        }

        /// <summary>
        /// An empty id returns null without touching the repository. So does an id with no stored
        /// measure.
        /// </summary>
        public async Task<PerformanceMeasureDTO> FindPerformanceMeasureAsync(Guid performanceMeasureId, ServiceHeader serviceHeader)
        {
            if (performanceMeasureId != Guid.Empty)
            {
                using (this._dbContextScopeFactory.CreateReadOnly())
                {
                    var performanceMeasure = await this._performanceMeasureRepository.GetAsync(performanceMeasureId, serviceHeader);

                    if (performanceMeasure != null)
                    {
                        var performanceMeasureDTO = performanceMeasure.ProjectedAs<PerformanceMeasureDTO>();

                        return performanceMeasureDTO;
                    }

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// When no measures exist, this returns null rather than an empty list, so callers must
        /// check for null.
        /// </summary>
        public async Task<List<PerformanceMeasureDTO>> FindPerformanceMeasuresAsync(ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var performanceMeasures = await this._performanceMeasureRepository.GetAllAsync(serviceHeader);

                if (performanceMeasures != null && performanceMeasures.Any())
                {
                    var performanceMeasuresDTO = performanceMeasures.ProjectedAsCollection<PerformanceMeasureDTO>();

                    return performanceMeasuresDTO;
                }

                return null;
            }
        }

        /// <summary>
        /// Matches measures by pillar and employee through the specification. It returns null, not
        /// an empty list, when nothing matches, and EvaluateWeightAsync handles both cases the same
        /// way.
        /// </summary>
        public async Task<List<PerformanceMeasureDTO>> FindPerformanceMeasuresAsync(Guid performancePillarId, Guid employeeId, ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var specification = PerformanceMeasureSpecifications.PerformancePillarWithEmployeeId(performancePillarId, employeeId);

                var performanceMeasures = await this._performanceMeasureRepository.AllMatchingAsync(specification, serviceHeader);

                if (performanceMeasures != null && performanceMeasures.Any())
                {
                    var performanceMeasuresDTO = performanceMeasures.ProjectedAsCollection<PerformanceMeasureDTO>();

                    return performanceMeasuresDTO;
                }

                return null;
            }
        }

        /// <summary>
        /// Results are filtered by the full-text specification and ordered by SequentialId. The
        /// repository's page is copied into a new PageCollectionInfo holding the projected DTOs and
        /// the repository's ItemsCount.
        /// </summary>
        public async Task<PageCollectionInfo<PerformanceMeasureDTO>> FindPerformanceMeasuresAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var specification = PerformanceMeasureSpecifications.FullText(text);
                var orderByExpressions = new List<string> { "SequentialId" };

                var pageCollectionEntity = await this._performanceMeasureRepository.AllMatchingPagedAsync(specification, pageIndex, pageSize, orderByExpressions, true, serviceHeader);

                if (pageCollectionEntity != null)
                {
                    var performanceMeasuresCollectionDTO = pageCollectionEntity.PageCollection.ProjectedAsCollection<PerformanceMeasureDTO>();
                    var itemsCount = pageCollectionEntity.ItemsCount;

                    var pageCollection = new PageCollectionInfo<PerformanceMeasureDTO>()
                    {
                        PageCollection = performanceMeasuresCollectionDTO,
                        ItemsCount = itemsCount
                    };

                    return pageCollection;
                }

                return null;
            }
        }

        /// <summary>
        /// Unlike the other list queries, this one does not test Any(), so no matches give an empty
        /// list. Null comes back only if the repository returns null.
        /// </summary>
        public async Task<List<PerformanceMeasureDTO>> FindPerformanceMeasuresByEmployeeAppraisalPeriodIdAndEmployeeIdAsync(Guid employeeAppraisalPeriodId, Guid employeeId, ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var specification = PerformanceMeasureSpecifications.EmployeeAppraisalPeriodWithEmployeeId(employeeAppraisalPeriodId, employeeId);

                var performanceMeasures = await this._performanceMeasureRepository.AllMatchingAsync(specification, serviceHeader);

                if (performanceMeasures != null)
                {
                    var performanceMeasuresDTO = performanceMeasures.ProjectedAsCollection<PerformanceMeasureDTO>();

                    return performanceMeasuresDTO;
                }

                return null;
            }
        }

        /// <summary>
        /// Returns false for a null DTO or when no measure has the DTO's Id. Validation failures
        /// and weight overruns throw, as in the add path.
        /// </summary>
        public async Task<bool> UpdatePerformanceMeasureAsync(PerformanceMeasureDTO performanceMeasureDTO, ServiceHeader serviceHeader)
        {
            if (performanceMeasureDTO == null)
                return false;

            performanceMeasureDTO.ValidateAll();

            if (performanceMeasureDTO.HasErrors)
            {
                throw new InvalidOperationException(String.Join(Environment.NewLine, performanceMeasureDTO.ErrorMessages));
            }

            await EvaluateWeightAsync(performanceMeasureDTO, serviceHeader);

            using (var uow = this._dbContextScopeFactory.Create())
            {
                var performanceMeasure = await this._performanceMeasureRepository.GetAsync(performanceMeasureDTO.Id, serviceHeader);

                if (performanceMeasure != null)
                {
                    // A fresh entity is built from the DTO values and locked or unlocked. The
                    // stored entity and this new one are then both passed to Merge.
                    var updatedPerformanceMeasure = PerformanceMeasureFactory.CreatePerformanceMeasure(performanceMeasureDTO.EmployeeAppraisalPeriodId, performanceMeasureDTO.PerformanceObjectiveId, performanceMeasureDTO.Description
                                                                                    , performanceMeasureDTO.Target, performanceMeasureDTO.Weight, performanceMeasureDTO.AnswerType);

                    if (performanceMeasureDTO.IsLocked)
                    {
                        updatedPerformanceMeasure.Lock();
                    }
                    else
                    {
                        updatedPerformanceMeasure.UnLock();
                    }

                    this._performanceMeasureRepository.Merge(performanceMeasure, updatedPerformanceMeasure, serviceHeader);

                    // True for any non-negative save count, including zero.
                    return await uow.SaveChangesAsync(serviceHeader) >= 0;
                }

                return false;
            }
        }

        /// <summary>
        /// Does nothing for a null DTO. Otherwise it throws InvalidOperationException when the
        /// measure's weight, added to the weights of the employee's other measures under the same
        /// pillar, is greater than the pillar's weight. Equality is allowed.
        /// </summary>
        private async Task EvaluateWeightAsync(PerformanceMeasureDTO performanceMeasureDTO, ServiceHeader serviceHeader)
        {
            if (performanceMeasureDTO != null)
            {
                // The pillar is found through the DTO's PerformanceObjectivePerformancePillarId. A
                // missing pillar stops the add or update with an error.
                var performancePillar = await _performancePillarAppService.FindPerformancePillarAsync(performanceMeasureDTO.PerformanceObjectivePerformancePillarId, serviceHeader);
                if (performancePillar == null)
                {
                    throw new InvalidOperationException("Invalid performance pillar!");
                }

                // The siblings come from the pillar-and-employee overload above, keyed by the
                // pillar's Id and the DTO's PerformanceObjectiveEmployeeId.
                var performanceMeasures = await FindPerformanceMeasuresAsync(performancePillar.Id, performanceMeasureDTO.PerformanceObjectiveEmployeeId, serviceHeader);

                if (performanceMeasures != null && performanceMeasures.Any())
                {                
                    // An empty Id marks a new measure, so every sibling counts. Example: pillar
                    // weight 30, siblings 10 and 15. A new weight of 6 gives 31 and throws, while
                    // 5 gives exactly 30 and passes.
                    if(performanceMeasureDTO.Id == Guid.Empty)
                    {
                        if((performanceMeasureDTO.Weight + performanceMeasures.Sum(x => x.Weight)) > performancePillar.Weight)
                        {
                            throw new InvalidOperationException("Performance pillar weight cannot be exceeded!");
                        }
                    }
                    else
                    {
                        // For an update, the stored copy of this measure, if it is already under
                        // this pillar, is taken out of the list so its old weight is not counted
                        // next to the new one. Example: siblings 10 and 15, changing the 15 to 20
                        // gives 10 + 20 = 30.
                        var performanceMeasure = performanceMeasures.FirstOrDefault(x => x.Id == performanceMeasureDTO.Id);
                        if (performanceMeasure != null)
                        {
                            // This removal only changes the local list returned by the query, not
                            // stored data.
                            performanceMeasures.Remove(performanceMeasure);
                        }

                        if ((performanceMeasureDTO.Weight + performanceMeasures.Sum(x => x.Weight)) > performancePillar.Weight)
                        {
                            throw new InvalidOperationException("Performance pillar weight cannot be exceeded!");
                        }
                    }                                      
                }
                else
                {
                    // With no siblings, only the measure's own weight is compared. Example: pillar
                    // weight 25 and measure weight 25 passes, while 26 throws.
                    if(performanceMeasureDTO.Weight > performancePillar.Weight)
                    {
                        throw new InvalidOperationException("Performance pillar weight cannot be exceeded!");
                    }
                }
            }
        }
    }
}
