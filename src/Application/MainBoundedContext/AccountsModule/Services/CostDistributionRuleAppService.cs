/*
 * Manages cost distribution rules and the cost distributions that belong to them, moving data
 * between DTOs and domain entities. Each write opens a DbContext scope, builds an entity through a
 * factory, adds or merges it through a repository and saves before the scope closes. Reads open a
 * read-only scope and project entities to DTOs. The cached reads wrap those reads in IAppCache
 * under keys made from the application domain name and the rule id, and a rule update removes both
 * keys. The overloads that take a distribution list save the rule first and then replace its whole
 * distribution set in a second scope.
 */
using System;
using System.Collections.Generic;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CostDistributionAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CostDistributionRuleAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Application.MainBoundedContext.DTO;
using Domain.MainBoundedContext.ValueObjects;
using Infrastructure.Crosscutting.Framework.Utils;
using LazyCache;
using Valrezo.EntityFramework.Interfaces;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.Extensions;
using System.Linq;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public class CostDistributionRuleAppService : ICostDistributionRuleAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<CostDistributionRule> _costDistributionRuleRepository;
        private readonly IRepository<CostDistribution> _costDistributionRepository;
        private readonly IAppCache _appCache;
        public CostDistributionRuleAppService(IDbContextScopeFactory dbContextScopeFactory,
                                              IRepository<CostDistributionRule> costDistributionRuleRepository,
                                              IRepository<CostDistribution> costDistributionRepository,
                                              IAppCache appCache)
        {
            if (dbContextScopeFactory == null) throw new ArgumentNullException("dbContextScopeFactory");
            if (costDistributionRuleRepository == null) throw new ArgumentNullException("costDistributionRuleRepository");
            if (costDistributionRepository == null) throw new ArgumentNullException("costDistributionRepository");
            if ((object)appCache == null) throw new ArgumentNullException("appCache");
            this._dbContextScopeFactory = dbContextScopeFactory;
            this._costDistributionRuleRepository = costDistributionRuleRepository;
            this._costDistributionRepository = costDistributionRepository;
            _appCache = appCache;
        }

        // Methods
        #region ICostDistributionRuleAppService Members

        public CostDistributionRuleDTO AddNewCostDistributionRule(CostDistributionRuleDTO costDistributionRuleDTO, ServiceHeader serviceHeader)
        {
            if (costDistributionRuleDTO != null)
            {
                // The DTO's start and end dates become a Duration value object that is handed to
                // the factory with the description.
                using (IDbContextScope ctx = this._dbContextScopeFactory.Create())
                {
                    var period = new Duration(costDistributionRuleDTO.DurationStartDate, costDistributionRuleDTO.DurationEndDate);
                    var costDistributionRule = CostDistributionRuleFactory.CreateCostDistributionRule(costDistributionRuleDTO.Description, period);
                    // Lock or UnLock is called in both branches, so the stored lock state follows
                    // the DTO whatever state the factory gives the new entity.
                    if (costDistributionRuleDTO.IsLocked)
                        costDistributionRule.Lock();
                    else
                        costDistributionRule.UnLock();

                    this._costDistributionRuleRepository.Add(costDistributionRule, serviceHeader);

                    // The rule is saved before it is projected. The overload that takes a
                    // distribution list uses the Id on the returned DTO to attach distributions to
                    // this rule.
                    ctx.SaveChanges(serviceHeader);

                    return costDistributionRule.ProjectedAs<CostDistributionRuleDTO>();
                }
            }

            // A null DTO writes nothing and returns null. The overload that takes a distribution
            // list then skips the distributions as well.
            return null;
        }
        /// <summary>
        /// The rule and its distributions are saved in two separate scopes. If the distribution
        /// step fails or returns false, the rule stays saved and this method still returns the rule
        /// DTO.
        /// </summary>
        public CostDistributionRuleDTO AddNewCostDistributionRule(CostDistributionRuleDTO costDistributionRuleDTO, List<CostDistributionDTO> costDistributionDTOs, ServiceHeader serviceHeader)
        {
            costDistributionRuleDTO = this.AddNewCostDistributionRule(costDistributionRuleDTO, serviceHeader);
            
            // A null or empty list leaves the new rule with no distributions.
            if (costDistributionRuleDTO != null && costDistributionDTOs != null && costDistributionDTOs.Any())
                this.UpdateCostDistributions(costDistributionRuleDTO.Id, costDistributionDTOs, serviceHeader);
            
            return costDistributionRuleDTO;
        }
        public bool UpdateCostDistributionRule(CostDistributionRuleDTO costDistributionRuleDTO, ServiceHeader serviceHeader)
        {
            bool rowUpdatedSuccessfully = false;
            // A null DTO or an empty Guid id returns false without opening a scope.
            if (costDistributionRuleDTO == null || costDistributionRuleDTO.Id == Guid.Empty) return rowUpdatedSuccessfully;

            using (IDbContextScope ctx = this._dbContextScopeFactory.Create())
            {
                var persistedCostDistributionRule = this._costDistributionRuleRepository.Get(costDistributionRuleDTO.Id, serviceHeader);
                if (persistedCostDistributionRule != null)
                {
                    var period = new Duration(costDistributionRuleDTO.DurationStartDate, costDistributionRuleDTO.DurationEndDate);
                    // A new detached entity is built from the DTO only to carry the new values.
                    // The persisted entity and this one are both passed to Merge, and the
                    // persisted entity is the one that gets saved.
                    var costDistributionRule = CostDistributionRuleFactory.CreateCostDistributionRule(costDistributionRuleDTO.Description, period);
                    if (costDistributionRuleDTO.IsLocked)
                        costDistributionRule.Lock();
                    else
                        costDistributionRule.UnLock();

                    this._costDistributionRuleRepository.Merge(persistedCostDistributionRule, costDistributionRule, serviceHeader);
                    // Any non-negative result from SaveChanges counts as success, including zero
                    // changed rows.
                    rowUpdatedSuccessfully = ctx.SaveChanges(serviceHeader) >= 0;

                    // These keys must match the ones built in FindCachedCostDistributionRule and
                    // FindCachedCostDistributions exactly. For domain name "Main", a key looks
                    // like "Main_CostDistributionRule_" followed by the id in "D" format, which is
                    // 32 hex digits with hyphens. The keys are removed only when the rule was
                    // found.
                    this._appCache.Remove(string.Format("{0}_CostDistributionRule_{1}", serviceHeader.ApplicationDomainName, costDistributionRuleDTO.Id.ToString("D")));
                    this._appCache.Remove(string.Format("{0}_CostDistributionsByCostDistributionRule_{1}", serviceHeader.ApplicationDomainName, costDistributionRuleDTO.Id.ToString("D")));
                }
            }

            return rowUpdatedSuccessfully;
        }
        public bool UpdateCostDistributionRule(CostDistributionRuleDTO costDistributionRuleDTO, List<CostDistributionDTO> costDistributionDTOs, ServiceHeader serviceHeader)
        {
            // Distributions are replaced only when the rule update returned true. A missing rule
            // or an empty id therefore leaves the distributions untouched.
            var rowUpdatedSuccessfully = this.UpdateCostDistributionRule(costDistributionRuleDTO, serviceHeader);
            
            // An empty list is treated like null here, so this overload cannot clear a rule's
            // distributions. Calling UpdateCostDistributions directly with an empty list does
            // clear them.
            if (rowUpdatedSuccessfully && costDistributionDTOs != null && costDistributionDTOs.Any())
                this.UpdateCostDistributions(costDistributionRuleDTO.Id, costDistributionDTOs, serviceHeader);
            
            return rowUpdatedSuccessfully;
        }

        /// <summary>
        /// Returns null, not an empty list, when the repository returns nothing.
        /// </summary>
        public List<CostDistributionRuleDTO> FindCostDistributionRules(ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var costDistributionRules = this._costDistributionRuleRepository.GetAll(serviceHeader);
                if (costDistributionRules != null && costDistributionRules.Any())
                    return costDistributionRules.ProjectedAsCollection<CostDistributionRuleDTO>();

                return null;
            }
        }
        public PageCollectionInfo<CostDistributionRuleDTO> FindCostDistributionRules(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                // DefaultSpec supplies the filter, and results are ordered by SequentialId. The
                // page data and the total ItemsCount both come from the single AllMatchingPaged
                // call.
                ISpecification<CostDistributionRule> filterConditions = CostDistributionRuleSpecifications.DefaultSpec();
                var sortOrder = new List<string>() { "SequentialId" };

                var pageCollectionDT = this._costDistributionRuleRepository.AllMatchingPaged(filterConditions, pageIndex, pageSize, sortOrder, true, serviceHeader);
                if (pageCollectionDT != null)
                {
                    var costDistributionRuleDTOs = pageCollectionDT.PageCollection.ProjectedAsCollection<CostDistributionRuleDTO>();
                    var itemsCount = pageCollectionDT.ItemsCount;

                    return new PageCollectionInfo<CostDistributionRuleDTO>() { PageCollection = costDistributionRuleDTOs, ItemsCount = itemsCount };
                }

                return null;
            }
        }
        public PageCollectionInfo<CostDistributionRuleDTO> FindCostDistributionRules(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                // Same paging as the overload above, but the filter comes from the full-text
                // specification built from text.
                ISpecification<CostDistributionRule> filterConditions = CostDistributionRuleSpecifications.CostDistributionRuleFullText(text);
                var sortOrder = new List<string>() { "SequentialId" };

                var pageCollectionDT = this._costDistributionRuleRepository.AllMatchingPaged(filterConditions, pageIndex, pageSize, sortOrder, true, serviceHeader);
                if (pageCollectionDT != null)
                {
                    var costDistributionRuleDTOs = pageCollectionDT.PageCollection.ProjectedAsCollection<CostDistributionRuleDTO>();
                    var itemsCount = pageCollectionDT.ItemsCount;

                    return new PageCollectionInfo<CostDistributionRuleDTO>() { PageCollection = costDistributionRuleDTOs, ItemsCount = itemsCount };
                }

                return null;
            }
        }
        public CostDistributionRuleDTO FindCostDistributionRule(Guid costDistributionRuleId, ServiceHeader serviceHeader)
        {
            // An empty Guid returns null without querying.
            if (costDistributionRuleId != Guid.Empty)
            {
                using (this._dbContextScopeFactory.CreateReadOnly())
                {
                    var costDistributionRule = this._costDistributionRuleRepository.Get(costDistributionRuleId, serviceHeader);
                    if (costDistributionRule != null)
                        return costDistributionRule.ProjectedAs<CostDistributionRuleDTO>();
                }
            }

            return null;
        }
        public CostDistributionRuleDTO FindCachedCostDistributionRule(Guid costDistributionRuleId, ServiceHeader serviceHeader)
        {
            // On a cache miss, the factory runs FindCostDistributionRule and stores its result
            // under the same key that UpdateCostDistributionRule removes.
            return _appCache.GetOrAdd(
                string.Format("{0}_CostDistributionRule_{1}", serviceHeader.ApplicationDomainName, costDistributionRuleId.ToString("D"))
                , () => this.FindCostDistributionRule(costDistributionRuleId, serviceHeader));
        }

        public List<CostDistributionDTO> FindCostDistributions(Guid costDistributionRuleId, ServiceHeader serviceHeader)
        {
            if (costDistributionRuleId != Guid.Empty)
            {
                using (this._dbContextScopeFactory.CreateReadOnly())
                {
                    // The filter selects distributions by their rule id. Null is returned when the
                    // rule has none, as well as for an empty id.
                    ISpecification<CostDistribution> filterConditions = CostDistributionSpecifications.CostDistributionWithCostDistributionRuleId(costDistributionRuleId);

                    var costDistributions = this._costDistributionRepository.AllMatching(filterConditions, serviceHeader);
                    if (costDistributions != null && costDistributions.Any())
                        return costDistributions.ProjectedAsCollection<CostDistributionDTO>();
                }
            }

            return null;
        }
        public List<CostDistributionDTO> FindCachedCostDistributions(Guid costDistributionRuleId, ServiceHeader serviceHeader)
        {
            // UpdateCostDistributionRule removes this key. UpdateCostDistributions does not remove
            // it.
            return _appCache.GetOrAdd(
                string.Format("{0}_CostDistributionsByCostDistributionRule_{1}", serviceHeader.ApplicationDomainName, costDistributionRuleId.ToString("D"))
                , () => this.FindCostDistributions(costDistributionRuleId, serviceHeader));
        }

        /// <summary>
        /// Replaces a rule's whole distribution set: every existing distribution is removed, then
        /// one new entity is added per DTO.
        /// </summary>
        public bool UpdateCostDistributions(Guid costDistributionRuleId, List<CostDistributionDTO> costDistributions, ServiceHeader serviceHeader)
        {
            // A null list, or an id with no persisted rule, returns false and changes nothing.
            if (costDistributions != null)
            {
                using (IDbContextScope ctx = this._dbContextScopeFactory.Create())
                {
                    var persistedCostDistributionRule = this._costDistributionRuleRepository.Get(costDistributionRuleId, serviceHeader);
                    if (persistedCostDistributionRule != null)
                    {
                        // FindCostDistributions opens its own read-only scope inside this one and
                        // returns DTOs, not entities. Each distribution is therefore loaded again
                        // by Id through the repository so that it can be removed.
                        var persistedCostDistributions = this.FindCostDistributions(persistedCostDistributionRule.Id, serviceHeader);
                        if (persistedCostDistributions != null && persistedCostDistributions.Any())
                        {
                            foreach (var persistedCostDistribution in persistedCostDistributions)
                            {
                                var deletedCostDistribution = this._costDistributionRepository.Get(persistedCostDistribution.Id, serviceHeader);

                                if (deletedCostDistribution != null)
                                    this._costDistributionRepository.Remove(deletedCostDistribution, serviceHeader);
                            }
                        }

                        // The old distributions are already marked for removal at this point. An
                        // empty list therefore leaves the rule with no distributions once saved.
                        if (costDistributions.Any())
                        {
                            foreach (var costDistributionDTO in costDistributions)
                            {
                                // Only the rule id, CostCenterId, Description and Percentage are
                                // copied from each DTO. Any Id on the incoming DTO is not used.
                                var costDistribution = CostDistributionFactory.CreateCostDistribution(persistedCostDistributionRule.Id, costDistributionDTO.CostCenterId, costDistributionDTO.Description, costDistributionDTO.Percentage);
                                this._costDistributionRepository.Add(costDistribution, serviceHeader);
                            }
                        }

                        // The removals and additions are saved in one SaveChanges call. Success
                        // means a non-negative result, as in UpdateCostDistributionRule.
                        return ctx.SaveChanges(serviceHeader) >= 0;
                    }
                }
            }

            return false;
        }
        #endregion
    }
}
