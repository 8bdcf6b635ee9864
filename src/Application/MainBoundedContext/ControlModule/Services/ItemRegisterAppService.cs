/*
 * Application service for item registers: it validates and saves items, reads them back as DTOs,
 * replaces the set of levies linked to an item, and computes levy tariffs for an item. Every
 * method opens its own scope from the scope factory. Writes use a writable scope and commit once
 * through SaveChangesAsync, and reads use a read-only scope. Domain entities are built by
 * ItemRegisterFactory and ItemRegisterLevyFactory and mapped to and from DTOs with ProjectedAs.
 * ComputeTariffsAsync reuses FindItemRegisterLeviesAsync here and gets split percentages from the
 * levy application service.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.ControlModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.AccountsModule.Aggregates.LevyAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.ItemRegisterAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.ItemRegisterLevyAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.ControlModule.Services
{
    /// <summary>
    /// Read methods return null rather than an empty list or page when nothing is found, so callers
    /// must check for null.
    /// </summary>
    public class ItemRegisterAppService : IItemRegisterAppService
    {
        /// <summary>
        /// Each public method opens and disposes its own scope from this factory, so no change is
        /// shared between calls.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<ItemRegister> _itemRegisterRepository;
        private readonly IRepository<ItemRegisterLevy> _itemRegisterLevyRepository;
        private readonly AccountsModule.Services.ILevyAppService _levyAppService;

        /// <summary>
        /// Each dependency is checked before any field is set, so a null argument throws
        /// ArgumentNullException naming that parameter and no instance is created.
        /// </summary>
        public ItemRegisterAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<ItemRegister> itemRegisterRepository,
            IRepository<ItemRegisterLevy> itemRegisterLevyRepository,
            AccountsModule.Services.ILevyAppService levyAppService)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (itemRegisterRepository == null)
                throw new ArgumentNullException("itemRegisterRepository");

            if (itemRegisterLevyRepository == null)
                throw new ArgumentNullException("itemRegisterLevyRepository");

            if (levyAppService == null)
                throw new ArgumentNullException("levyAppService");

            _dbContextScopeFactory = dbContextScopeFactory;
            _itemRegisterRepository = itemRegisterRepository;
            _itemRegisterLevyRepository = itemRegisterLevyRepository;
            _levyAppService = levyAppService;
        }

        #region Write

        /// <summary>
        /// Validates the DTO, builds a new ItemRegister from it and saves it. It returns the saved
        /// entity projected back to a DTO, or null when SaveChangesAsync reports no written rows.
        /// </summary>
        public async Task<ItemRegisterDTO> AddNewItemRegisterAsync(ItemRegisterDTO itemRegisterDTO, ServiceHeader serviceHeader)
        {
            //Forzar escenarios
            var bindingModel = itemRegisterDTO.ProjectedAs<ItemRegisterBindingModel>();
            // Only the binding model is changed here. The fields that belong to the other item
            // type get fresh Guids, so they hold non-empty values when ValidateAll runs. An
            // ItemType that is neither PPE nor Inventory is validated unchanged.
            if (bindingModel.ItemType == ItemTypeEnum.PPE)
            {
                bindingModel.InventoryCategoryId = Guid.NewGuid();
                bindingModel.InventoryPackageTypeId = Guid.NewGuid();
                bindingModel.InventoryUnitOfMeasureId = Guid.NewGuid();
            }
            else if (bindingModel.ItemType == ItemTypeEnum.Inventory)
            {
                bindingModel.AssetTypeId = Guid.NewGuid();
            }

            // Every error found is collected, and all of them are then reported together in one
            // exception, one message per line.
            bindingModel.ValidateAll();

            if (bindingModel.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, bindingModel.ErrorMessages));

            //Reestablcer escenarios
            if (itemRegisterDTO.ItemType == ItemTypeEnum.PPE)
            {
                // The caller's DTO is changed in place. Fields that do not apply to PPE items are
                // cleared, so the entity is built with nulls for them whatever the caller sent.
                itemRegisterDTO.InventoryCategoryId = null;
                itemRegisterDTO.InventoryPackageTypeId = null;
                itemRegisterDTO.InventoryUnitOfMeasureId = null;
            }
            else if (itemRegisterDTO.ItemType == ItemTypeEnum.Inventory)
            {
                // Inventory items carry no asset type, so it is cleared before the entity is
                // built.
                itemRegisterDTO.AssetTypeId = null;
            }

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // The pallet value object is built from the DTO's TI and HI figures and passed
                // whole to the factory.
                var pallet = new Pallet(itemRegisterDTO.PalletTI, itemRegisterDTO.PalletHI);

                // The item type enum is passed to the factory as its integer value.
                var itemRegister = ItemRegisterFactory.CreateItemRegisterFactory((int)itemRegisterDTO.ItemType, itemRegisterDTO.AssetTypeId, itemRegisterDTO.InventoryCategoryId, itemRegisterDTO.InventoryPackageTypeId, itemRegisterDTO.InventoryUnitOfMeasureId, itemRegisterDTO.Code, itemRegisterDTO.Description, itemRegisterDTO.EstimatedUnitCost, itemRegisterDTO.SellingPrice, itemRegisterDTO.ReorderPoint, itemRegisterDTO.MaximumOrder, itemRegisterDTO.UnitsPerPack, pallet, itemRegisterDTO.UnitNetWeight, itemRegisterDTO.UnitGrossWeight, itemRegisterDTO.LeadDays, itemRegisterDTO.EconomicOrder, itemRegisterDTO.MonthlyDemand, itemRegisterDTO.Remarks);

                // The lock state is set explicitly in both cases, so the entity always reflects
                // the DTO's IsLocked flag.
                if (itemRegisterDTO.IsLocked)
                {
                    itemRegister.Lock();
                }
                else
                {
                    itemRegister.UnLock();
                }

                _itemRegisterRepository.Add(itemRegister, serviceHeader);

                // The entity is projected only after a successful save, so the DTO reflects the
                // state of the entity after it is saved.
                return (await dbContextScope.SaveChangesAsync(serviceHeader)) > 0 ? itemRegister.ProjectedAs<ItemRegisterDTO>() : null;
            }
        }

        /// <summary>
        /// Uses the same checks and the same clearing of fields as AddNewItemRegisterAsync, then
        /// merges the new values into the stored item. It returns true only when the save writes at
        /// least one row.
        /// </summary>
        public async Task<bool> UpdateItemRegisterAsync(ItemRegisterDTO itemRegisterDTO, ServiceHeader serviceHeader)
        {
            //Forzar escenarios
            var bindingModel = itemRegisterDTO.ProjectedAs<ItemRegisterBindingModel>();
            if (bindingModel.ItemType == ItemTypeEnum.PPE)
            {
                bindingModel.InventoryCategoryId = Guid.NewGuid();
                bindingModel.InventoryPackageTypeId = Guid.NewGuid();
                bindingModel.InventoryUnitOfMeasureId = Guid.NewGuid();
            }
            else if (bindingModel.ItemType == ItemTypeEnum.Inventory)
            {
                bindingModel.AssetTypeId = Guid.NewGuid();
            }

            bindingModel.ValidateAll();

            if (bindingModel.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, bindingModel.ErrorMessages));

            //Reestablcer escenarios
            if (itemRegisterDTO.ItemType == ItemTypeEnum.PPE)
            {
                itemRegisterDTO.InventoryCategoryId = null;
                itemRegisterDTO.InventoryPackageTypeId = null;
                itemRegisterDTO.InventoryUnitOfMeasureId = null;
            }
            else if (itemRegisterDTO.ItemType == ItemTypeEnum.Inventory)
            {
                itemRegisterDTO.AssetTypeId = null;
            }

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // When no item has this Id, nothing is merged, and the result is whatever
                // SaveChangesAsync reports for the empty scope.
                var persisted = await _itemRegisterRepository.GetAsync(itemRegisterDTO.Id, serviceHeader);
                if (persisted != null)
                {
                    var pallet = new Pallet(itemRegisterDTO.PalletTI, itemRegisterDTO.PalletHI);

                    // A separate entity is built from the DTO rather than editing the loaded one.
                    // Merge then copies its values onto the stored record.
                    var itemRegister = ItemRegisterFactory.CreateItemRegisterFactory((int)itemRegisterDTO.ItemType, itemRegisterDTO.AssetTypeId, itemRegisterDTO.InventoryCategoryId, itemRegisterDTO.InventoryPackageTypeId, itemRegisterDTO.InventoryUnitOfMeasureId, itemRegisterDTO.Code, itemRegisterDTO.Description, itemRegisterDTO.EstimatedUnitCost, itemRegisterDTO.SellingPrice, itemRegisterDTO.ReorderPoint, itemRegisterDTO.MaximumOrder, itemRegisterDTO.UnitsPerPack, pallet, itemRegisterDTO.UnitNetWeight, itemRegisterDTO.UnitGrossWeight, itemRegisterDTO.LeadDays, itemRegisterDTO.EconomicOrder, itemRegisterDTO.MonthlyDemand, itemRegisterDTO.Remarks);

                    if (itemRegisterDTO.IsLocked)
                    {
                        itemRegister.Lock();
                    }
                    else
                    {
                        itemRegister.UnLock();
                    }

                    _itemRegisterRepository.Merge(persisted, itemRegister, serviceHeader);
                }
                // Unchanged values can lead to zero written rows, and the method then returns
                // false even though the item exists.
                return (await dbContextScope.SaveChangesAsync(serviceHeader)) > 0;
            }
        }

        #endregion

        #region Read

        /// <summary>
        /// Matches items by code through the specification and returns null rather than an empty
        /// list when none match.
        /// </summary>
        public async Task<List<ItemRegisterDTO>> FindItemRegisterAsync(string code, ServiceHeader serviceHeader)
        {
            // The read-only scope is disposed before the method returns, so the projection to DTOs
            // happens while it is still open.
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = ItemRegisterSpecifications.ItemRegisterWithCode(code);

                var list = await _itemRegisterRepository.AllMatchingAsync(spec, serviceHeader);
                if (list != null && list.Any()) return list.ProjectedAsCollection<ItemRegisterDTO>();

                return null;
            }
        }

        /// <summary>
        /// Synchronous lookup by Id. It returns null when no item has that Id.
        /// </summary>
        public ItemRegisterDTO FindItemRegister(Guid itemRegisterId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var persisted = _itemRegisterRepository.Get(itemRegisterId, serviceHeader);
                if (persisted != null)
                {
                    return persisted.ProjectedAs<ItemRegisterDTO>();
                }
                return null;
            }
        }

        /// <summary>
        /// Asynchronous form of the lookup by Id, with the same null result for an unknown Id.
        /// </summary>
        public async Task<ItemRegisterDTO> FindItemRegisterAsync(Guid itemRegisterId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var persisted = await _itemRegisterRepository.GetAsync(itemRegisterId, serviceHeader);
                if (persisted != null)
                {
                    return persisted.ProjectedAs<ItemRegisterDTO>();
                }
                return null;
            }
        }

        /// <summary>
        /// Loads every item register without filtering or paging. It returns null when the table is
        /// empty.
        /// </summary>
        public async Task<List<ItemRegisterDTO>> FindItemsRegisterAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var list = await _itemRegisterRepository.GetAllAsync(serviceHeader);
                if (list != null && list.Any()) return list.ProjectedAsCollection<ItemRegisterDTO>();

                return null;
            }
        }

        /// <summary>
        /// Returns one page of all items under the default specification together with the total
        /// count, or null when the repository returns no paged result.
        /// </summary>
        public async Task<PageCollectionInfo<ItemRegisterDTO>> FindItemsRegisterAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = ItemRegisterSpecifications.DefaultSpec();

                // Ordering by SequentialId gives pages a stable order, so the same page index
                // returns the same rows between calls.
                var orderings = new List<string>() { "SequentialId" };

                var pagedResult = await _itemRegisterRepository.AllMatchingPagedAsync(spec, pageIndex, pageSize, orderings, true, serviceHeader);
                if (pagedResult != null)
                {
                    var listDTO = pagedResult.PageCollection.ProjectedAsCollection<ItemRegisterDTO>();
                    var count = pagedResult.ItemsCount;

                    return new PageCollectionInfo<ItemRegisterDTO>() { PageCollection = listDTO, ItemsCount = count };
                }

                return null;
            }
        }

        /// <summary>
        /// Same paging as the overload above, but rows are filtered by item type and a text search
        /// through ItemRegisterFullText.
        /// </summary>
        public async Task<PageCollectionInfo<ItemRegisterDTO>> FindItemsRegisterAsync(int itemType, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = ItemRegisterSpecifications.ItemRegisterFullText(itemType, text);

                var orderings = new List<string>() { "SequentialId" };

                var pagedResult = await _itemRegisterRepository.AllMatchingPagedAsync(spec, pageIndex, pageSize, orderings, true, serviceHeader);
                if (pagedResult != null)
                {
                    var listDTO = pagedResult.PageCollection.ProjectedAsCollection<ItemRegisterDTO>();
                    var count = pagedResult.ItemsCount;

                    return new PageCollectionInfo<ItemRegisterDTO>() { PageCollection = listDTO, ItemsCount = count };
                }

                return null;
            }
        }

        /// <summary>
        /// Lists the levy links of one item as DTOs, or null when it has none. ComputeTariffsAsync
        /// depends on this null-or-list result.
        /// </summary>
        public async Task<List<ItemRegisterLevyDTO>> FindItemRegisterLeviesAsync(Guid ItemRegisterId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = ItemRegisterLevySpecifications.ItemRegisterLevyWithItemRegisterId(ItemRegisterId);

                var list = await _itemRegisterLevyRepository.AllMatchingAsync(spec, serviceHeader);
                if (list != null && list.Any()) return list.ProjectedAsCollection<ItemRegisterLevyDTO>();

                return null;
            }
        }

        /// <summary>
        /// Replaces the item's whole levy set. All existing links are staged for removal, then one
        /// link is added per entry in commissions, and both steps are committed by a single save.
        /// An empty list clears every link, and a repeated levy Id adds a repeated link.
        /// </summary>
        public async Task<bool> UpdateItemRegisterLeviesAsync(Guid itemRegisterId, List<LevyDTO> commissions, ServiceHeader serviceHeader)
        {
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var persisted = await _itemRegisterRepository.GetAsync(itemRegisterId, serviceHeader);
                // If the item does not exist, nothing is staged and the method returns what the
                // save of the empty scope reports.
                if (persisted != null)
                {
                    var recipeIngredientSpec = ItemRegisterLevySpecifications.ItemRegisterLevyWithItemRegisterId(itemRegisterId);
                    var ingredients = await _itemRegisterLevyRepository.AllMatchingAsync(recipeIngredientSpec, serviceHeader);
                    if (ingredients != null)
                    {
                        ingredients.ForEach((x) => { _itemRegisterLevyRepository.Remove(x, serviceHeader); });
                    }

                    // A null commissions list makes Any throw ArgumentNullException after the
                    // removals are staged and before the save, so nothing is written.
                    if (commissions.Any())
                    {
                        foreach (var item in commissions)
                        {
                            // Only the levy's Id is taken from each DTO. Its other fields are
                            // ignored.
                            var ingredient = ItemRegisterLevyFactory.CreateItemRegisterLevy(persisted.Id, item.Id);

                            _itemRegisterLevyRepository.Add(ingredient, serviceHeader);
                        }
                    }
                }

                return (await dbContextScope.SaveChangesAsync(serviceHeader)) > 0;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds one Levy tariff per non-zero split of each unlocked levy linked to the item. Each
        /// tariff credits the split's account and debits the account given by the caller. It
        /// returns an empty list, never null, when no levy applies.
        /// </summary>
        public async Task<List<TariffWrapper>> ComputeTariffsAsync(Guid itemRegisterId, decimal totalValue, Guid debitChartOfAccountId, int debitChartOfAccountCode, string debitChartOfAccountName, ServiceHeader serviceHeader)
        {
            var tariffs = new List<TariffWrapper>();

            var levies = await FindItemRegisterLeviesAsync(itemRegisterId, serviceHeader);
            if (levies != null && levies.Any())
            {
                foreach (var item in levies)
                {
                    // Locked levies are skipped entirely, so they add nothing to the result.
                    if (!item.LevyIsLocked)
                    {
                        decimal interest = 0;

                        // A positive fixed amount takes priority, and the percentage is used only
                        // when the fixed amount is zero or less.
                        if (item.LevyChargeFixedAmount > 0)
                        {
                            interest = item.LevyChargeFixedAmount;
                        }
                        else
                        {
                            // The percentage is applied to totalValue in double and rounded to a
                            // whole amount, away from zero. For example, 2.5 percent of 1230 gives
                            // 30.75, which becomes 31.
                            interest = Math.Round(Convert.ToDecimal((item.LevyChargePercentage * Convert.ToDouble(totalValue)) / 100), 0, MidpointRounding.AwayFromZero);
                        }

                        // A zero charge produces no tariffs, and the split lookup is skipped for
                        // it.
                        if (interest != 0)
                        {
                            // Split lookup is synchronous and is made once for each levy that has
                            // a non-zero charge.
                            var levySplits = _levyAppService.FindLevySplits(item.LevyId, serviceHeader);
                            if (levySplits != null && levySplits.Any())
                            {
                                foreach (var levySplitDTO in levySplits)
                                {
                                    // Each split takes its percentage of the charge, rounded to
                                    // four decimals. For example, splits of 60 and 40 percent of
                                    // 31 give 18.6 and 12.4. The parts are not adjusted to add
                                    // back up to the charge when the percentages do not total 100.
                                    var amount = Math.Round(Convert.ToDecimal((levySplitDTO.Percentage * Convert.ToDouble(interest)) / 100), 4, MidpointRounding.AwayFromZero);
                                    // Splits whose share rounds to zero are dropped, so they leave
                                    // no zero-amount entries.
                                    if (amount != 0)
                                    {
                                        tariffs.Add(new TariffWrapper() { Type = TariffType.Levy, Amount = amount, Description = levySplitDTO.Description, CreditGLAccountId = levySplitDTO.ChartOfAccountId, CreditGLAccountCode = levySplitDTO.ChartOfAccountAccountCode, CreditGLAccountName = levySplitDTO.ChartOfAccountAccountName, DebitGLAccountId = debitChartOfAccountId, DebitGLAccountCode = debitChartOfAccountCode, DebitGLAccountName = debitChartOfAccountName });
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return tariffs;
        }

        #endregion

    }
}
