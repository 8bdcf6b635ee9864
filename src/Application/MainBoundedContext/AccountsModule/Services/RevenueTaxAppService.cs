/*
 * Manages revenue tax records and the levies linked to each tax, and computes the withholding-tax
 * credit entries due on a tax-inclusive amount. Writes run inside a database context scope that
 * saves once at the end, while reads use read-only scopes. A tax and its levy links are stored as
 * separate records: the tax first, then a set of links that replaces all earlier links.
 * ComputeWithholdingTaxes reads the tax and its levies back through this class, then asks the levy
 * service how each levy amount is split across general ledger accounts.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.AccountsModule.Aggregates.RevenueTaxAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.RevenueWithholdingTaxAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Utils;
using LazyCache;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public class RevenueTaxAppService : IRevenueTaxAppService
    {
        #region Fields
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<RevenueTax> _revenueTaxRepository;
        private readonly IRepository<RevenueWithholdingTax> _revenueWithholdingTaxRepository;
        private readonly ILevyAppService _levyAppService;
        private readonly IAppCache _appCache;
        #endregion

        #region Constructors
        public RevenueTaxAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<RevenueTax> revenueTaxRepository,
            IRepository<RevenueWithholdingTax> revenueWithholdingTaxRepository,
            ILevyAppService levyAppService,
            IAppCache appCache)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (revenueTaxRepository == null)
                throw new ArgumentNullException("revenueTaxRepository");
            if (revenueWithholdingTaxRepository == null)
                throw new ArgumentNullException("revenueWithholdingTaxRepository");
            if (levyAppService == null)
                throw new ArgumentNullException("levyAppService");
            if (appCache == null)
                throw new ArgumentNullException("appCache");
            _dbContextScopeFactory = dbContextScopeFactory;
            _revenueTaxRepository = revenueTaxRepository;
            _revenueWithholdingTaxRepository = revenueWithholdingTaxRepository;
            _levyAppService = levyAppService;
            _appCache = appCache;
        }
        #endregion

        #region IRevenueTaxAppService Members

        /// <summary>
        /// Builds the entity through the factory and always sets the lock state explicitly from the
        /// DTO. The returned DTO is projected after SaveChanges, so it carries any values assigned
        /// on save. A null DTO returns null without opening a scope.
        /// </summary>
        public RevenueTaxDTO AddNewRevenueTax(RevenueTaxDTO revenueTaxDTO, ServiceHeader serviceHeader)
        {
            if (revenueTaxDTO != null)
            {
                using (var dbContextScope = _dbContextScopeFactory.Create())
                {
                    var revenueTax = RevenueTaxFactory.CreateRevenueTax(revenueTaxDTO.Description, revenueTaxDTO.TaxRate, revenueTaxDTO.RoundingType);
                    if (revenueTaxDTO.IsLocked)
                        revenueTax.Lock();
                    else
                        revenueTax.UnLock();
                    _revenueTaxRepository.Add(revenueTax, serviceHeader);
                    dbContextScope.SaveChanges(serviceHeader);
                    return revenueTax.ProjectedAs<RevenueTaxDTO>();
                }
            }
            return null;
        }

        /// <summary>
        /// The tax and its levy links are saved in two separate scopes. If linking the levies
        /// fails, the new tax stays saved. A null or empty levy list just skips the linking step.
        /// </summary>
        public RevenueTaxDTO AddNewRevenueTax(RevenueTaxDTO revenueTaxDTO, List<LevyDTO> levyDTOs, ServiceHeader serviceHeader)
        {
            revenueTaxDTO = AddNewRevenueTax(revenueTaxDTO, serviceHeader);
            if (revenueTaxDTO != null && levyDTOs != null && levyDTOs.Any())
                UpdateLevies(revenueTaxDTO.Id, levyDTOs, serviceHeader);
            return revenueTaxDTO;
        }

        /// <summary>
        /// A fresh entity is built from the DTO and merged onto the loaded one, so description,
        /// rate, rounding type and lock state all come from the DTO. An unknown Id returns false.
        /// Any completed save counts as success, including one that reports zero changes.
        /// </summary>
        public bool UpdateRevenueTax(RevenueTaxDTO revenueTaxDTO, ServiceHeader serviceHeader)
        {
            if (revenueTaxDTO != null)
            {
                using (var dbContextScope = _dbContextScopeFactory.Create())
                {
                    var local = _revenueTaxRepository.Get(revenueTaxDTO.Id, serviceHeader);
                    if (local != null)
                    {
                        var updated = RevenueTaxFactory.CreateRevenueTax(revenueTaxDTO.Description, revenueTaxDTO.TaxRate, revenueTaxDTO.RoundingType);
                        if (revenueTaxDTO.IsLocked)
                            updated.Lock();
                        else
                            updated.UnLock();
                        _revenueTaxRepository.Merge(local, updated, serviceHeader);
                        return dbContextScope.SaveChanges(serviceHeader) >= 0;
                    }
                    else
                        return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Levies are replaced only when the tax update succeeds and the list has items. An empty
        /// list leaves the existing levy links in place; to clear them, call UpdateLevies directly
        /// with an empty list.
        /// </summary>
        public bool UpdateRevenueTax(RevenueTaxDTO revenueTaxDTO, List<LevyDTO> levyDTOs, ServiceHeader serviceHeader)
        {
            var result = UpdateRevenueTax(revenueTaxDTO, serviceHeader);
            if (result && levyDTOs != null && levyDTOs.Any())
                UpdateLevies(revenueTaxDTO.Id, levyDTOs, serviceHeader);
            return result;
        }

        /// <summary>
        /// Returns null rather than an empty list when no taxes exist, so callers must check for
        /// null.
        /// </summary>
        public List<RevenueTaxDTO> FindRevenueTaxes(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var revenueTaxes = _revenueTaxRepository.GetAll(serviceHeader);
                return revenueTaxes != null && revenueTaxes.Any() ? revenueTaxes.ProjectedAsCollection<RevenueTaxDTO>() : null;
            }
        }

        /// <summary>
        /// Pages over every tax, ordered by SequentialId for stable paging. It returns null only
        /// when the repository returns no page info.
        /// </summary>
        public PageCollectionInfo<RevenueTaxDTO> FindRevenueTaxes(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = RevenueTaxSpecifications.DefaultSpec();
                var sortOrder = new List<string> { "SequentialId" };
                var revenueTaxesInfo = _revenueTaxRepository.AllMatchingPaged(spec, pageIndex, pageSize, sortOrder, true, serviceHeader);
                if (revenueTaxesInfo != null)
                {
                    var revenueTaxesDTO = revenueTaxesInfo.PageCollection.ProjectedAsCollection<RevenueTaxDTO>();
                    var total = revenueTaxesInfo.ItemsCount;
                    return new PageCollectionInfo<RevenueTaxDTO>() { PageCollection = revenueTaxesDTO, ItemsCount = total };
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Same as the unfiltered page query, but matches the text through the full-text
        /// specification.
        /// </summary>
        public PageCollectionInfo<RevenueTaxDTO> FindRevenueTaxes(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = RevenueTaxSpecifications.RevenueTaxFullText(text);
                var sortOrder = new List<string> { "SequentialId" };
                var revenueTaxesInfo = _revenueTaxRepository.AllMatchingPaged(spec, pageIndex, pageSize, sortOrder, true, serviceHeader);
                if (revenueTaxesInfo != null)
                {
                    var revenueTaxesDTO = revenueTaxesInfo.PageCollection.ProjectedAsCollection<RevenueTaxDTO>();
                    var total = revenueTaxesInfo.ItemsCount;
                    return new PageCollectionInfo<RevenueTaxDTO>() { PageCollection = revenueTaxesDTO, ItemsCount = total };
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// An empty Guid returns null without opening a scope.
        /// </summary>
        public RevenueTaxDTO FindRevenueTax(Guid revenueTaxId, ServiceHeader serviceHeader)
        {
            if (revenueTaxId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var revenueTax = _revenueTaxRepository.Get(revenueTaxId, serviceHeader);
                    return revenueTax != null ? revenueTax.ProjectedAs<RevenueTaxDTO>() : null;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the link records for the tax and returns the Levy DTO carried by each one. No
        /// matching links gives an empty list, while an empty Guid or a null repository result
        /// gives null.
        /// </summary>
        public List<LevyDTO> FindLevies(Guid revenueTaxId, ServiceHeader serviceHeader)
        {
            if (revenueTaxId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var spec = RevenueWithholdingTaxSpecifications.RevenueWithholdingTaxWithRevenueTaxId(revenueTaxId);
                    var windHoldingTaxes = _revenueWithholdingTaxRepository.AllMatching(spec, serviceHeader);
                    if (windHoldingTaxes != null)
                    {
                        var windHoldingTaxesDTO = windHoldingTaxes.ProjectedAsCollection<RevenueWithholdingTaxDTO>();
                        return windHoldingTaxesDTO.Select(p => p.Levy).ToList();
                    }
                    else
                        return null;
                }
            }
            else
                return null;
        }

        /// <summary>
        /// Replaces the whole set of levy links in one scope. Every existing link for the tax is
        /// removed, a link is added for each item, and a single SaveChanges commits both steps. An
        /// empty list therefore removes all links. Duplicate items add duplicate links. A missing
        /// tax or a null list returns false.
        /// </summary>
        public bool UpdateLevies(Guid revenueTaxId, List<LevyDTO> commissions, ServiceHeader serviceHeader)
        {
            if (commissions != null)
            {
                using (var dbContextScope = _dbContextScopeFactory.Create())
                {
                    var revenueTax = _revenueTaxRepository.Get(revenueTaxId, serviceHeader);
                    if (revenueTax != null)
                    {
                        var spec = RevenueWithholdingTaxSpecifications.RevenueWithholdingTaxWithRevenueTaxId(revenueTaxId);
                        var windHoldingTaxes = _revenueWithholdingTaxRepository.AllMatching(spec, serviceHeader);
                        if (windHoldingTaxes != null)
                            windHoldingTaxes.ForEach(x => _revenueWithholdingTaxRepository.Remove(x, serviceHeader));
                        if (commissions.Any())
                        {
                            foreach (var item in commissions)
                            {
                                var windholdTax = RevenueWithholdingTaxFactory.CreateRevenueWithholdingTax(revenueTax.Id, item.Id);
                                _revenueWithholdingTaxRepository.Add(windholdTax, serviceHeader);
                            }
                        }
                        return dbContextScope.SaveChanges(serviceHeader) >= 0;
                    }
                    else
                        return false;
                }
            }
            else
                return false;
        }

        /// <summary>
        /// Returns an empty list when the amount is not tax-inclusive, when the tax is missing, or
        /// when the tax has no levies. A levy can fail to produce entries because it is locked,
        /// because its amount is zero, or because it has no splits. The tax base comes from
        /// dividing the total by one plus the tax rate as a percentage.
        /// </summary>
        public List<TariffWrapper> ComputeWithholdingTaxes(Guid revenueTaxId, decimal totalValue, bool taxInclusive, Guid debitChartOfAccountId, int debitChartOfAccountCode, string debitChartOfAccountName, ServiceHeader serviceHeader)
        {
            var windholdingTaxes = new List<TariffWrapper>();
            if (taxInclusive)
            {
                var revenueTaxDTO = FindRevenueTax(revenueTaxId, serviceHeader);
                if (revenueTaxDTO != null)
                {
                    var levies = FindLevies(revenueTaxId, serviceHeader);
                    if (levies != null && levies.Any())
                    {
                        double taxbase = Convert.ToDouble(totalValue) / (1 + (revenueTaxDTO.TaxRate / 100));
                        foreach (var levy in levies)
                        {
                            if (!levy.IsLocked)
                            {
                                // A positive fixed amount takes priority over the percentage. For
                                // example, if the tax base is 100 and the levy has no fixed amount
                                // and 10 percent, the levy amount is 10.
                                decimal levyAmount = new decimal();
                                if (levy.ChargeFixedAmount > 0)
                                    levyAmount = levy.ChargeFixedAmount;
                                else
                                    levyAmount = Convert.ToDecimal((levy.ChargePercentage * taxbase) / 100);
                                if (levyAmount != 0)
                                {
                                    // Rounding uses the tax's rounding type and is applied before
                                    // splitting, so each split share is a percentage of the
                                    // rounded levy amount.
                                    levyAmount = levyAmount.ApplyRounding(revenueTaxDTO.RoundingType, 2);
                                    var splits = _levyAppService.FindLevySplits(levy.Id, serviceHeader);
                                    if (splits != null && splits.Any())
                                    {
                                        foreach (var split in splits)
                                        {
                                            // For example, a 60 percent split of a levy amount of
                                            // 10 gives 6. Each entry credits the split's account
                                            // and debits the caller's account, and zero shares are
                                            // dropped.
                                            decimal taxAmount = Convert.ToDecimal((split.Percentage * Convert.ToDouble(levyAmount)) / 100);
                                            if (taxAmount != 0)
                                                windholdingTaxes.Add(new TariffWrapper() { Type = (int)AccountingType.Credit, Amount = taxAmount, Description = split.Description, CreditGLAccountId = split.ChartOfAccountId, CreditGLAccountCode = split.ChartOfAccountAccountCode, CreditGLAccountName = split.ChartOfAccountAccountName, DebitGLAccountId = debitChartOfAccountId, DebitGLAccountCode = debitChartOfAccountCode, DebitGLAccountName = debitChartOfAccountName });
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return windholdingTaxes;
        }
        #endregion
    }
}
