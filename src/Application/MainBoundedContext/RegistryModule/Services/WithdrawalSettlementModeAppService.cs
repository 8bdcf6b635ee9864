/*
 * Creates, updates and queries withdrawal settlement modes and the commissions linked to each
 * mode, working through repositories inside database context scopes. Write paths open a scope,
 * build a domain entity from DTO fields through the factory, and commit with SaveChanges. Read
 * paths open read-only scopes and project entities to DTOs. The overloads that take commission
 * lists first save the mode and then replace its commission links in a second, separate scope. The
 * default mode is cached per application domain name, and the update path removes that cache entry
 * after saving so the next cached lookup reloads it.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.RegistryModule;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CommissionAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.WithdrawalSettlementModeAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.WithdrawalSettlementModeCommissionAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using LazyCache;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    public class WithdrawalSettlementModeAppService : IWithdrawalSettlementModeAppService
    {
        /// <summary>
        /// Each write method opens its own scope from this factory, and each read method opens a
        /// read-only scope from it.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<WithdrawalSettlementMode> _withdrawalSettlementModeRepository;
        private readonly IRepository<WithdrawalSettlementModeCommission> _withdrawalSettlementModeCommissionRepository;
        /// <summary>
        /// Holds the default mode under a key built from the caller's application domain name, so
        /// each domain gets its own entry.
        /// </summary>
        private readonly IAppCache _appCache;

        public WithdrawalSettlementModeAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<WithdrawalSettlementMode> withdrawalSettlementModeRepository,
            IRepository<WithdrawalSettlementModeCommission> withdrawalSettlementModeCommissionRepository,
            IAppCache appCache)
        {
            // All four dependencies are required, and a missing one fails at construction rather
            // than at first use.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (withdrawalSettlementModeRepository == null)
                throw new ArgumentNullException("withdrawalSettlementModeRepository");
            if (withdrawalSettlementModeCommissionRepository == null)
                throw new ArgumentNullException("withdrawalSettlementModeCommissionRepository");
            if (appCache == null)
                throw new ArgumentNullException("appCache");

            _dbContextScopeFactory = dbContextScopeFactory;
            _withdrawalSettlementModeRepository = withdrawalSettlementModeRepository;
            _withdrawalSettlementModeCommissionRepository = withdrawalSettlementModeCommissionRepository;
            _appCache = appCache;
        }

        /// <summary>
        /// Returns null for a null DTO, or else the projection of the entity that was just added
        /// and saved.
        /// </summary>
        public WithdrawalSettlementModeDTO AddNewWithdrawalSettlementMode(WithdrawalSettlementModeDTO withdrawalSettlementModeDTO, ServiceHeader serviceHeader)
        {
            if (withdrawalSettlementModeDTO == null)
                return null;

            WithdrawalSettlementMode withdrawalSettlementMode;
            using (var scope = _dbContextScopeFactory.Create())
            {
                //Factory
                withdrawalSettlementMode = WithdrawalSettlementModeFactory.CreateWithdrawalSettlementMode(withdrawalSettlementModeDTO.ConsolidationInvestmentProductId,
                    withdrawalSettlementModeDTO.SavingsProductId,
                    withdrawalSettlementModeDTO.Description,
                    withdrawalSettlementModeDTO.ChargeUnconsolidatedBalance,
                    withdrawalSettlementModeDTO.SuppressNettingOff);

                // The lock state is applied to the new entity before it is added, so it is stored
                // with the first save.
                if (withdrawalSettlementModeDTO.IsLocked)
                    withdrawalSettlementMode.Lock();
                else
                    withdrawalSettlementMode.UnLock();

                _withdrawalSettlementModeRepository.Add(withdrawalSettlementMode, serviceHeader);

                scope.SaveChanges(serviceHeader);

                return withdrawalSettlementMode.ProjectedAs<WithdrawalSettlementModeDTO>();
            }

        }

        /// <summary>
        /// The mode is committed before the commissions are touched, so a failure while linking
        /// commissions still leaves the new mode saved. A null or empty commission list leaves the
        /// mode with no links.
        /// </summary>
        public WithdrawalSettlementModeDTO AddNewWithdrawalSettlementMode(WithdrawalSettlementModeDTO withdrawalSettlementModeDTO, List<CommissionDTO> commissionDTOs, ServiceHeader serviceHeader)
        {
            withdrawalSettlementModeDTO = AddNewWithdrawalSettlementMode(withdrawalSettlementModeDTO, serviceHeader);
            if (withdrawalSettlementModeDTO != null && commissionDTOs != null && commissionDTOs.Any())
            {
                // Uses the Id of the DTO returned from the save, not the Id of the DTO passed in.
                UpdateCommissions(withdrawalSettlementModeDTO.Id, commissionDTOs, serviceHeader);
            }
            return withdrawalSettlementModeDTO;
        }

        /// <summary>
        /// Returns false for a null DTO or for an Id that does not load an entity; otherwise it
        /// returns whether SaveChanges reported a non-negative count.
        /// </summary>
        public bool UpdateWithdrawalSettlementMode(WithdrawalSettlementModeDTO withdrawalSettlementModeDTO, ServiceHeader serviceHeader)
        {
            if (withdrawalSettlementModeDTO == null)
                return false;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var withdrawalSettlementMode = _withdrawalSettlementModeRepository.Get(withdrawalSettlementModeDTO.Id, serviceHeader);
                if (withdrawalSettlementMode != null)
                {
                    // A fresh entity is built from the DTO fields and handed to Merge together
                    // with the loaded entity, instead of setting each field on the loaded entity.
                    var withdrawalSettlementModeUpd = WithdrawalSettlementModeFactory.CreateWithdrawalSettlementMode(withdrawalSettlementModeDTO.ConsolidationInvestmentProductId,
                        withdrawalSettlementModeDTO.SavingsProductId,
                        withdrawalSettlementModeDTO.Description,
                        withdrawalSettlementModeDTO.ChargeUnconsolidatedBalance,
                        withdrawalSettlementModeDTO.SuppressNettingOff);

                    if (withdrawalSettlementModeDTO.IsLocked)
                        withdrawalSettlementModeUpd.Lock();
                    else
                        withdrawalSettlementModeUpd.UnLock();


                    _withdrawalSettlementModeRepository.Merge(withdrawalSettlementMode, withdrawalSettlementModeUpd, serviceHeader);

                    // This only ever promotes a mode to default. The check reads IsDefault from
                    // the loaded entity after Merge, and the call is skipped when that entity is
                    // already the default.
                    if (withdrawalSettlementModeDTO.IsDefault && !withdrawalSettlementMode.IsDefault)
                    {
                        // Runs in its own scope. It sets this mode as the default and resets the
                        // flag on every other mode.
                        SetWithdrawalSettlementModeAsDefault(withdrawalSettlementMode.Id, serviceHeader);
                    }

                    // Using >= 0 means a save that wrote zero rows still counts as success.
                    var saved = scope.SaveChanges(serviceHeader) >= 0;
                    // The key matches the one in FindCachedDefaultWithdrawalSettlementMode. For a
                    // domain named Alpha, both use Alpha_DefaultWithdrawalSettlementMode, so the
                    // next cached read queries the database again.
                    _appCache.Remove($"{serviceHeader.ApplicationDomainName}_DefaultWithdrawalSettlementMode");
                    return saved;
                }

                return false;
            }
        }

        /// <summary>
        /// Commissions are replaced only when the mode update returned true, so an unknown Id
        /// leaves the commission links untouched.
        /// </summary>
        public bool UpdateWithdrawalSettlementMode(WithdrawalSettlementModeDTO withdrawalSettlementModeDTO, List<CommissionDTO> commissionDTOs, ServiceHeader serviceHeader)
        {
            var result = UpdateWithdrawalSettlementMode(withdrawalSettlementModeDTO, serviceHeader);
            if (result && commissionDTOs != null && commissionDTOs.Any())
            {
                UpdateCommissions(withdrawalSettlementModeDTO.Id, commissionDTOs, serviceHeader);
            }
            return result;
        }

        /// <summary>
        /// Returns null, not an empty list, when there are no modes.
        /// </summary>
        public List<WithdrawalSettlementModeDTO> FindWithdrawalSettlementModes(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var list = _withdrawalSettlementModeRepository.GetAll(serviceHeader);
                if (list != null && list.Any())
                {
                    return list.ProjectedAsCollection<WithdrawalSettlementModeDTO>();
                }
                return null;
            }
        }

        /// <summary>
        /// Pages are ordered by SequentialId. The method returns null only when the repository
        /// returns no page object.
        /// </summary>
        public PageCollectionInfo<WithdrawalSettlementModeDTO> FindWithdrawalSettlementModes(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var sortByExpressions = new List<string>() { "SequentialId" };
                //Specifications
                var spec = WithdrawalSettlementModeSpecifications.DefaultSpec();
                //Repository Method
                var pageCollection = _withdrawalSettlementModeRepository
                    .AllMatchingPaged(spec, pageIndex, pageSize, sortByExpressions, true, serviceHeader);
                //Project to DTO
                if (pageCollection != null)
                {
                    var idtoList = pageCollection.PageCollection.ProjectedAsCollection<WithdrawalSettlementModeDTO>();
                    // ItemsCount is taken from the repository result, so it stays the total count
                    // even though PageCollection holds one page.
                    var totalRecords = pageCollection.ItemsCount;
                    return new PageCollectionInfo<WithdrawalSettlementModeDTO> { PageCollection = idtoList, ItemsCount = totalRecords };
                }
                return null;
            }
        }

        /// <summary>
        /// Identical to the paged overload above, except that the specification filters on the
        /// given search text.
        /// </summary>
        public PageCollectionInfo<WithdrawalSettlementModeDTO> FindWithdrawalSettlementModes(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var sortByExpressions = new List<string>() { "SequentialId" };
                //Specifications
                var spec = WithdrawalSettlementModeSpecifications.WithdrawalSettlementModeFullText(text);
                //Repository Method
                var pageCollection = _withdrawalSettlementModeRepository
                    .AllMatchingPaged(spec, pageIndex, pageSize, sortByExpressions, true, serviceHeader);
                //Project to DTO
                if (pageCollection != null)
                {
                    var idtoList = pageCollection.PageCollection.ProjectedAsCollection<WithdrawalSettlementModeDTO>();
                    var totalRecords = pageCollection.ItemsCount;
                    return new PageCollectionInfo<WithdrawalSettlementModeDTO> { PageCollection = idtoList, ItemsCount = totalRecords };
                }
                return null;
            }
        }

        public WithdrawalSettlementModeDTO FindWithdrawalSettlementMode(Guid withdrawalSettlementModeId, ServiceHeader serviceHeader)
        {
            // An empty Guid returns null without opening a scope.
            if (withdrawalSettlementModeId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var withdrawalSettlementMode = _withdrawalSettlementModeRepository.Get(withdrawalSettlementModeId, serviceHeader);
                if (withdrawalSettlementMode != null)
                {
                    return withdrawalSettlementMode.ProjectedAs<WithdrawalSettlementModeDTO>();
                }
                return null;
            }
        }

        /// <summary>
        /// Returns a mode only when exactly one matches the default specification. With zero or
        /// several matches it returns null; for example, two modes flagged default give a Count of
        /// 2 and a null result.
        /// </summary>
        public WithdrawalSettlementModeDTO FindDefaultWithdrawalSettlementMode(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = WithdrawalSettlementModeSpecifications.DefaultWithdrawalSettlementMode();
                var list = _withdrawalSettlementModeRepository.AllMatching(spec, serviceHeader);
                if (list != null && list.Any() && list.Count() == 1)
                {
                    // Because the count was checked to be exactly one, SingleOrDefault cannot
                    // throw here.
                    var mode = list.SingleOrDefault();
                    if (mode != null)
                    {
                        return mode.ProjectedAs<WithdrawalSettlementModeDTO>();
                    }
                    return null;
                }
                return null;
            }
        }

        /// <summary>
        /// Calls FindDefaultWithdrawalSettlementMode on a cache miss and stores whatever it returns
        /// under the per-domain key. UpdateWithdrawalSettlementMode removes that entry after
        /// saving.
        /// </summary>
        public WithdrawalSettlementModeDTO FindCachedDefaultWithdrawalSettlementMode(ServiceHeader serviceHeader)
        {
            var result = _appCache.GetOrAdd($"{serviceHeader.ApplicationDomainName}_DefaultWithdrawalSettlementMode", () =>
            {
                return FindDefaultWithdrawalSettlementMode(serviceHeader);
            });

            return result;
        }

        /// <summary>
        /// Follows the same exactly-one rule as the default lookup, so a savings product linked to
        /// two modes returns null.
        /// </summary>
        public WithdrawalSettlementModeDTO FindWithdrawalSettlementModeWithSavingsProductId(Guid savingsProductId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = WithdrawalSettlementModeSpecifications.WithdrawalSettlementModeWithSavingsProductId(savingsProductId);
                var list = _withdrawalSettlementModeRepository.AllMatching(spec, serviceHeader);
                if (list != null && list.Any() && list.Count() == 1)
                {
                    var mode = list.SingleOrDefault();
                    if (mode != null)
                    {
                        return mode.ProjectedAs<WithdrawalSettlementModeDTO>();
                    }
                    return null;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns null for an empty Guid. Otherwise it returns a list, which is empty when the
        /// mode has no commission links.
        /// </summary>
        public List<CommissionDTO> FindCommissions(Guid withdrawalSettlementModeId, ServiceHeader serviceHeader)
        {
            if (withdrawalSettlementModeId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = WithdrawalSettlementModeCommissionSpecifications.WithdrawalSettlementModeCommissionWithWithdrawalSettlementModeId(withdrawalSettlementModeId);
                var list = _withdrawalSettlementModeCommissionRepository.AllMatching(spec, serviceHeader);
                if (list != null)
                {
                    // Projects the link entities to link DTOs and then keeps only their Commission
                    // property, so the result depends on the mapping filling that property.
                    return list.ProjectedAsCollection<WithdrawalSettlementModeCommissionDTO>().Select(p => p.Commission).ToList();
                }
                return null;
            }
        }

        /// <summary>
        /// Replaces the whole set of links rather than merging. Existing links are removed, one new
        /// link is added per DTO, and everything is committed in one SaveChanges. A null list
        /// returns false with no change, while an empty list removes every link.
        /// </summary>
        public bool UpdateCommissions(Guid withdrawalSettlementModeId, List<CommissionDTO> commissions, ServiceHeader serviceHeader)
        {
            if (commissions == null)
                return false;

            using (var scope = _dbContextScopeFactory.Create())
            {
                // The mode must exist; an unknown Id returns false before any link is removed.
                var withdrawalSettlementMode = _withdrawalSettlementModeRepository.Get(withdrawalSettlementModeId, serviceHeader);
                if (withdrawalSettlementMode != null)
                {
                    var spec = WithdrawalSettlementModeCommissionSpecifications.WithdrawalSettlementModeCommissionWithWithdrawalSettlementModeId(withdrawalSettlementModeId);
                    var list = _withdrawalSettlementModeCommissionRepository.AllMatching(spec, serviceHeader);
                    if (list != null)
                    {
                        list.ForEach(x =>
                        {
                            _withdrawalSettlementModeCommissionRepository.Remove(x, serviceHeader);
                        });
                    }

                    if (commissions.Any())
                    {
                        foreach (var commissionDTO in commissions)
                        {
                            // Only the Id of each commission DTO is used. If the same Id appears
                            // twice, two links are added.
                            var WithdrawalSettlementModeCommissionist = WithdrawalSettlementModeCommissionFactory.CreateWithdrawalSettlementModeCommission(withdrawalSettlementMode.Id, commissionDTO.Id);

                            _withdrawalSettlementModeCommissionRepository.Add(WithdrawalSettlementModeCommissionist, serviceHeader);
                        }
                    }

                    // Removals and additions are committed together, so the old links are not
                    // deleted in a separate save.
                    return scope.SaveChanges(serviceHeader) >= 0;
                }
                return false;
            }
        }

        /// <summary>
        /// Keeps at most one mode marked default by setting the flag on the target and resetting it
        /// on every other mode, all committed in one SaveChanges. Returns false for an empty Guid
        /// or an unknown Id.
        /// </summary>
        private bool SetWithdrawalSettlementModeAsDefault(Guid withdrawalSettlementModeId, ServiceHeader serviceHeader)
        {
            if (withdrawalSettlementModeId == Guid.Empty)
                return false;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var withdrawalSettlementMode = _withdrawalSettlementModeRepository.Get(withdrawalSettlementModeId, serviceHeader);
                if (withdrawalSettlementMode != null)
                {
                    withdrawalSettlementMode.SetAsDefault();
                    // Loads every mode so that any previous default, and any other mode, has its
                    // flag cleared.
                    var withdrawalSettlementModes = _withdrawalSettlementModeRepository.GetAll(serviceHeader);
                    foreach (var item in withdrawalSettlementModes)
                    {
                        if (item.Id != withdrawalSettlementMode.Id)
                        {
                            // Each other mode is fetched again by its Id before its flag is reset,
                            // rather than resetting the item from GetAll directly.
                            var withdrawalSettlementModeInDb = _withdrawalSettlementModeRepository.Get(item.Id, serviceHeader);
                            withdrawalSettlementModeInDb.ResetAsDefault();
                        }
                    }
                    // The new default and all the resets are saved together in this scope.
                    return scope.SaveChanges(serviceHeader) >= 0;
                }
                return false;
            }
        }

    }
}
