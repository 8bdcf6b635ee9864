/*
 * Records autoshop receivables, which are a header carrying branch, posting period, customer
 * account, cost center and value date plus a set of inventory line entries, posts each entry to
 * the ledger, and moves inventory stock with a movement history record. AddAutoshopReceivable
 * validates the value date against the posting period and saves the header with the next voucher
 * number. UpdateAutoshopReceivableEntries then saves the entries in a separate scope, and
 * PostAutoshopReceivableEntry reads them back, builds one double-entry journal per entry,
 * bulk-saves them and, in the save callback, deducts each entry's quantity from stock.
 * ReverseAutoshopReceivableEntry flags a single entry as reversed and returns its quantity to
 * stock; it creates no journal. Paged queries list headers by date range and text, and list the
 * entries of one header with page totals.
 */
#region Using Directives

using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.AdministrationModule.Services;
using Application.MainBoundedContext.ControlModule.Services;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.ControlModule;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.VehicleFleetModule;
using Application.MainBoundedContext.Services;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Domain.MainBoundedContext.VehicleFleetModule.Aggregates.AutoshopReceivableAgg;
using Domain.MainBoundedContext.VehicleFleetModule.Aggregates.AutoshopReceivableEntryAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace Application.MainBoundedContext.VehicleFleetModule.Services
{
    /// <summary>
    /// Application service behind IAutoshopReceivableAppService; it holds no state besides the
    /// injected dependencies, so each call opens its own database scopes.
    /// </summary>
    public class AutoshopReceivableAppService : IAutoshopReceivableAppService
    {
       
        #region Private Fields

        /// <summary>
        /// Every read and write opens a scope from this factory; read-only lookups use JoinExisting
        /// so they take part in any scope already open on the call path.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<AutoshopReceivable> _autoshopReceivableRepository;
        private readonly IRepository<AutoshopReceivableEntry> _autoshopReceivableEntryRepository;
        private readonly IPostingPeriodAppService _postingPeriodAppService;
        /// <summary>
        /// Builds the double entries for each receivable entry and bulk-saves the journals, running
        /// a callback once the save completes.
        /// </summary>
        private readonly IJournalEntryPostingService _journalEntryPostingService;
        private readonly ICustomerAccountAppService _customerAccountAppService;
        /// <summary>
        /// Used with its async methods while posting and its synchronous ones while reversing; both
        /// paths read the stock record, change Quantity and write it back.
        /// </summary>
        private readonly IInventoryAppService _inventoryAppService;
        private readonly IAssetAppService _assetAppService;
        /// <summary>
        /// Gets one history row for every stock change that the inventory update reports as
        /// successful, in both posting and reversal.
        /// </summary>
        private readonly IInventoryMovementHistoryAppService _inventoryMovementHistoryAppService;
        #endregion

        #region Constructors

        /// <summary>
        /// Every dependency is required; a null argument throws ArgumentNullException carrying that
        /// parameter's name, and the checks run before any field is assigned.
        /// </summary>
        public AutoshopReceivableAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<AutoshopReceivable> autoshopReceivableRepository, IRepository<AutoshopReceivableEntry> autoshopReceivableEntryRepository, IPostingPeriodAppService postingPeriodAppService, IJournalEntryPostingService journalEntryPostingService, ICustomerAccountAppService customerAccountAppService, IInventoryAppService inventoryAppService, IAssetAppService assetAppService, IInventoryMovementHistoryAppService inventoryMovementHistoryAppService)
        {
            if (dbContextScopeFactory == null)
            {
                throw new ArgumentNullException("dbContextScopeFactory");
            }

            if (autoshopReceivableRepository == null)
            {
                throw new ArgumentNullException("autoshopReceivableRepository");
            }

            if (autoshopReceivableEntryRepository == null)
            {
                throw new ArgumentNullException("autoshopReceivableEntryRepository");
            }

            if (postingPeriodAppService == null)
            {
                throw new ArgumentNullException("postingPeriodAppService");
            }

            if (journalEntryPostingService == null)
            {
                throw new ArgumentNullException("journalEntryPostingService");
            }

            if (customerAccountAppService == null)
            {
                throw new ArgumentNullException("customerAccountAppService");
            }

            if (inventoryAppService == null)
            {
                throw new ArgumentNullException("inventoryAppService");
            }

            if (assetAppService == null)
            {
                throw new ArgumentNullException("assetAppService");
            }

            if (inventoryMovementHistoryAppService == null)
            {
                throw new ArgumentNullException("inventoryMovementHistoryAppService");
            }

            _dbContextScopeFactory = dbContextScopeFactory;
            _autoshopReceivableRepository = autoshopReceivableRepository;
            _autoshopReceivableEntryRepository = autoshopReceivableEntryRepository;
            _postingPeriodAppService = postingPeriodAppService;
            _journalEntryPostingService = journalEntryPostingService;
            _customerAccountAppService = customerAccountAppService;
            _inventoryAppService = inventoryAppService;
            _assetAppService = assetAppService;
            _inventoryMovementHistoryAppService = inventoryMovementHistoryAppService;
        }

        #endregion


        #region IAutoshopReceivableAppService Members

        /// <summary>
        /// Returns false for a null header, a null or empty entry list, or an unknown posting
        /// period, and throws when the value date falls outside the period or after today. The
        /// return value reflects only whether the header was saved; the outcome of saving and
        /// posting the entries is not reported.
        /// </summary>
        public bool AddAutoshopReceivable(AutoshopReceivableDTO autoshopReceivableDTO, List<AutoshopReceivableEntryDTO> autoshopReceivableEntries, ServiceHeader serviceHeader)
        {
            if (autoshopReceivableDTO == null || autoshopReceivableEntries == null || ! autoshopReceivableEntries.Any())
            {
                return false;
            }

            var postingPeriodDTO = _postingPeriodAppService.FindPostingPeriod(autoshopReceivableDTO.PostingPeriodId, serviceHeader);
            if (postingPeriodDTO != null)
            {
                // A null value date skips the check. A date one day past DurationEndDate fails,
                // and so does tomorrow's date even when it lies inside the period, because
                // DateTime.Today caps it as well.
                if (autoshopReceivableDTO.ValueDate != null &&
                    (autoshopReceivableDTO.ValueDate < postingPeriodDTO.DurationStartDate || autoshopReceivableDTO.ValueDate > postingPeriodDTO.DurationEndDate || autoshopReceivableDTO.ValueDate > DateTime.Today))
                {
                    throw new ArgumentOutOfRangeException("ValueDate", "Sorry, but value date is out of range!");
                }

                using (var scope = _dbContextScopeFactory.Create())
                {
                    var autoshopReceivable = AutoshopReceivableFactory.CreateAutoshopReceivable(autoshopReceivableDTO.BranchId,
                                                                                                autoshopReceivableDTO.PostingPeriodId,
                                                                                                autoshopReceivableDTO.CustomerAccountId,
                                                                                                autoshopReceivableDTO.CostCenterId,
                                                                                                autoshopReceivableDTO.Remarks,
                                                                                                autoshopReceivableDTO.ValueDate);
                    // The next voucher number is the table's highest VoucherNumber plus one, and
                    // ISNULL makes it 1 when the table is empty; for example, an existing maximum
                    // of 41 gives 42. The table name is built from the configured prefix and the
                    // repository's pluralized name.
                    autoshopReceivable.VoucherNumber = _autoshopReceivableRepository
                                       .DatabaseSqlQuery<int>(string.Format("SELECT ISNULL(MAX(VoucherNumber),0) + 1 AS Expr1 FROM {0}{1}", DefaultSettings.Instance.TablePrefix, _autoshopReceivableRepository.Pluralize()), serviceHeader)
                                       .FirstOrDefault();
                    _autoshopReceivableRepository.Add(autoshopReceivable, serviceHeader);
                    // A result of zero or more counts as success. The DTO is replaced by a
                    // projection of the new entity, so later steps use the Id of the saved header
                    // rather than whatever Id the caller passed in.
                    autoshopReceivableDTO = scope.SaveChanges(serviceHeader) >= 0 ? autoshopReceivable.ProjectedAs<AutoshopReceivableDTO>() : null;//dbcontextscope saveChanges handles commit on completion.
                }
            }
            else
            {
                return false;
            }

            // The entries are written only after the header's scope has been disposed, because
            // UpdateAutoshopReceivableEntries looks the header up by Id before adding anything.
            if (autoshopReceivableDTO != null)
            {
                UpdateAutoshopReceivableEntries(autoshopReceivableDTO, autoshopReceivableEntries, serviceHeader);
            }

            return autoshopReceivableDTO != null;
        }

        /// <summary>
        /// Returns null rather than an empty list when the header has no entries, so callers must
        /// check for both.
        /// </summary>
        private List<AutoshopReceivableEntryDTO> FindAutoshopReceivableEntriesByAutoshopReceivableId(Guid autoshopReceivableId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var spec = AutoshopReceivableEntrySpecifications.AutoshopReceivableEntryWithAutoshopReceivableId(autoshopReceivableId);

                var autoshopReceivableEntryCollection = _autoshopReceivableEntryRepository.AllMatching(spec, serviceHeader);

                if (autoshopReceivableEntryCollection != null && autoshopReceivableEntryCollection.Any())
                {
                    return autoshopReceivableEntryCollection.ProjectedAsCollection<AutoshopReceivableEntryDTO>();
                }
            }

            return null;
        }


        /// <summary>
        /// Returns one page of headers matching the date range, text and filter, together with the
        /// total match count; it returns null when the repository returns no page info.
        /// </summary>
        public PageCollectionInfo<AutoshopReceivableDTO> FindAutoshopReceivables(DateTime startDate, DateTime endDate, string text, int autoshopReceivableFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var spec = AutoshopReceivableSpecifications.AutoshopReceivableWithDateRangeAndFullText(startDate, endDate, text, autoshopReceivableFilter);

                var orderingFieldName = new List<string> { "SequentialId" };// descending by SequentialId

                var autoshopReceivablePageCollectionInfo = _autoshopReceivableRepository.AllMatchingPaged(spec, pageIndex, pageSize, orderingFieldName, false, serviceHeader);
                if (autoshopReceivablePageCollectionInfo != null)
                {
                    var autoshopReceivableDTOCollection = autoshopReceivablePageCollectionInfo.PageCollection.ProjectedAsCollection<AutoshopReceivableDTO>();

                    var itemsCount = autoshopReceivablePageCollectionInfo.ItemsCount;

                    return new PageCollectionInfo<AutoshopReceivableDTO> { PageCollection = autoshopReceivableDTOCollection, ItemsCount = itemsCount };
                }
            }
            return null;
        }

        /// <summary>
        /// Returns one page of a header's entries along with summary figures for display.
        /// </summary>
        public PageCollectionInfo<AutoshopReceivableEntryDTO> FindAutoshopReceivableEntries(Guid autoshopReceivableId, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var spec = AutoshopReceivableEntrySpecifications.AutoshopReceivableEntryWithAutoshopReceivableId(autoshopReceivableId);

                var orderingFieldName = new List<string> { "SequentialId" };// descending by SequentialId

                var autoshopReceivableEntryPageCollectionInfo = _autoshopReceivableEntryRepository.AllMatchingPaged(spec, pageIndex, pageSize, orderingFieldName, false, serviceHeader);
                if (autoshopReceivableEntryPageCollectionInfo != null)
                {
                    var autoshopReceivableEntryDTOCollection = autoshopReceivableEntryPageCollectionInfo.PageCollection.ProjectedAsCollection<AutoshopReceivableEntryDTO>();
                    var itemsCount = autoshopReceivableEntryPageCollectionInfo.ItemsCount;
                    // ItemsCount comes from the paged result, while TotalItems is a separate count
                    // of every entry under the header; StatusEntries shows the two as
                    // "ItemsCount/TotalItems".
                    var totalItemsCount = _autoshopReceivableEntryRepository.AllMatchingCount(AutoshopReceivableEntrySpecifications.AutoshopReceivableEntryWithAutoshopReceivableId(autoshopReceivableId), serviceHeader);
                    // The sum covers only the entries on the current page. For example, a page
                    // holding entries with TotalPrice 100 and 50 gives 150, and both
                    // TotalApportioned and TotalShortage are set to that same value.
                    var totalApportioned = autoshopReceivableEntryDTOCollection.Count != 0 ? autoshopReceivableEntryDTOCollection.Sum(x => x.TotalPrice) : decimal.Zero;

                    return new PageCollectionInfo<AutoshopReceivableEntryDTO>
                    {
                        PageCollection = autoshopReceivableEntryDTOCollection,
                        ItemsCount = itemsCount,
                        TotalItems = totalItemsCount,
                        TotalApportioned = totalApportioned,
                        TotalShortage = totalApportioned,
                        StatusEntries = string.Format("{0}/{1}", itemsCount, totalItemsCount),
                    };
                }
            }
            return null;
        }

        /// <summary>
        /// Creates one entry per DTO from its inventory id, quantity, selling price, descriptions
        /// and reference; no other fields on the incoming DTOs are used. It always returns true,
        /// whatever the save and posting steps do.
        /// </summary>
        private bool UpdateAutoshopReceivableEntries(AutoshopReceivableDTO autoshopReceivableDTO, List<AutoshopReceivableEntryDTO> autoshopReceivableEntries, ServiceHeader serviceHeader)
        {
            if (autoshopReceivableDTO != null && autoshopReceivableEntries != null)
            {
                using (var scope = this._dbContextScopeFactory.Create())
                {
                    // Entries are added and saved only when the header exists; otherwise the scope
                    // closes without writing anything.
                    if (this._autoshopReceivableRepository.Get(autoshopReceivableDTO.Id, serviceHeader) != null)
                    {
                        if (autoshopReceivableEntries.Any())
                        {
                            foreach (var autoshopReceivableEntryDTO in autoshopReceivableEntries)
                            {
                                var autoshopReceivableEntry = AutoshopReceivableEntryFactory.CreateAutoshopReceivableEntry(autoshopReceivableDTO.Id,
                                                                                                                            autoshopReceivableEntryDTO.InventoryId,
                                                                                                                            autoshopReceivableEntryDTO.Quantity,
                                                                                                                            autoshopReceivableEntryDTO.SellingPrice,
                                                                                                                            autoshopReceivableEntryDTO.PrimaryDescription,
                                                                                                                            autoshopReceivableEntryDTO.SecondaryDescription,
                                                                                                                            autoshopReceivableEntryDTO.Reference);
                                this._autoshopReceivableEntryRepository.Add(autoshopReceivableEntry, serviceHeader);
                            }
                        }

                        scope.SaveChanges(serviceHeader);//dbcontextscope saveChanges handles commit on completion.
                    }
                }

                // Runs after the write scope is disposed, so posting reads the entries that were
                // just committed. It runs even when the header lookup found nothing.
                this.PostAutoshopReceivableEntry(autoshopReceivableDTO.Id, (int)ModuleNavigationItemEnum.AutoshopReceivable, serviceHeader);
            }

            return true;
        }

        /// <summary>
        /// Posts every entry currently stored under the header, not only the ones just added.
        /// Entries whose customer account cannot be found get no journal and no stock change.
        /// Returns false when no journal was built; otherwise the result comes from the bulk-save
        /// callback.
        /// </summary>
        private bool PostAutoshopReceivableEntry(Guid autoshopReceivableId, int moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            var result = false;

            var journalCollection = new List<Journal>();

            var autoshopReceivableEntryCollection = new List<AutoshopReceivableEntryDTO>();

            var autoshopReceivableEntries = FindAutoshopReceivableEntriesByAutoshopReceivableId(autoshopReceivableId, serviceHeader);
            if (autoshopReceivableEntries != null && autoshopReceivableEntries.Any())
            {
                foreach (var autoshopReceivableEntry in autoshopReceivableEntries)
                {
                    // The journal reference joins the padded voucher number and the entry's own
                    // reference as "voucher - reference".
                    var reference = string.Format("{0} - {1}", autoshopReceivableEntry.AutoshopReceivablePaddedVoucherNumber, autoshopReceivableEntry.Reference);

                    var customerAccountDTO = this._customerAccountAppService.FindCustomerAccountDTO(autoshopReceivableEntry.AutoshopReceivableCustomerAccountId, serviceHeader);
                    if (customerAccountDTO != null)
                    {
                        // Called on a one-item list that wraps the same DTO instance that is
                        // passed to PerformDoubleEntry below.
                        this._customerAccountAppService.FetchCustomerAccountsProductDescription(new List<CustomerAccountDTO> { customerAccountDTO }, serviceHeader, true);

                        // Each journal carries the entry's TotalPrice and descriptions and starts
                        // in the PendingCreation state, dated with the header's value date.
                        var journal = JournalFactory.CreateJournal(null,
                                                                       autoshopReceivableEntry.AutoshopReceivablePostingPeriodId,
                                                                       autoshopReceivableEntry.AutoshopReceivableBranchId,
                                                                       autoshopReceivableEntry.Id,
                                                                       autoshopReceivableEntry.TotalPrice,
                                                                       autoshopReceivableEntry.PrimaryDescription,
                                                                       autoshopReceivableEntry.SecondaryDescription,
                                                                       reference,
                                                                       moduleNavigationItemCode,
                                                                       (int)EntityStateEnum.PendingCreation,
                                                                       autoshopReceivableEntry.AutoshopReceivableValueDate,
                                                                       serviceHeader);

                        // The entry's inventory category chart of account is cast from a nullable
                        // Guid, so an entry without one throws InvalidOperationException here. The
                        // same customer account DTO and the same cost center are passed for both
                        // sides of the entry.
                        this._journalEntryPostingService.PerformDoubleEntry(journal, (Guid)autoshopReceivableEntry.InventoryItemRegisterInventoryCategoryChartOfAccountId, customerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, customerAccountDTO, customerAccountDTO,
                                                                           autoshopReceivableEntry.AutoshopReceivableCostCenterId, autoshopReceivableEntry.AutoshopReceivableCostCenterId, autoshopReceivableEntry.AutoshopReceivableRemarks);

                        // The journal list and the entry list grow together, so each stock
                        // deduction in the callback pairs with a journal that was built.
                        journalCollection.Add(journal);

                        autoshopReceivableEntryCollection.Add(autoshopReceivableEntry);
                    }
                }
            }

            if (journalCollection.Any())
            {
                // The callback is an async lambda; stock changes run only when the save reported
                // no exception, and they work through the entries one at a time.
                this._journalEntryPostingService.BulkSave(serviceHeader, async cb =>
                {
                    if (cb.ExceptionRaised == false)
                    {
                        if (autoshopReceivableEntryCollection != null && autoshopReceivableEntryCollection.Any())
                        {
                            foreach (var autoshopReceivableEntry in autoshopReceivableEntryCollection)
                            {
                                var inventoryDTO = await this._inventoryAppService.FindInventoryAsync(autoshopReceivableEntry.InventoryId, serviceHeader);
                                if (inventoryDTO != null)
                                {
                                    // Stock of 10 and an entry quantity of 3 give 7; the history
                                    // row below then records Quantity -3 and Balance 7.
                                    inventoryDTO.Quantity -= autoshopReceivableEntry.Quantity;
                                    var resultIt = await this._inventoryAppService.UpdateInventoryAsync(inventoryDTO, serviceHeader);
                                    if (resultIt)
                                    {
                                        var inventoryMovementHistoryDTO = new InventoryMovementHistoryDTO()
                                        {
                                            InventoryId = inventoryDTO.Id,
                                            Details = string.Format("{0} > Primary Description: {1} Secondary Description: {2}", autoshopReceivableEntry.AutoshopReceivablePaddedVoucherNumber, autoshopReceivableEntry.PrimaryDescription, autoshopReceivableEntry.SecondaryDescription),
                                            Quantity = autoshopReceivableEntry.Quantity * decimal.MinusOne,
                                            Balance = inventoryDTO.Quantity,
                                            Source = serviceHeader.ApplicationUserName,
                                            Destination = null,
                                        };

                                        await this._inventoryMovementHistoryAppService.AddNewInventoryMovementHistoryAsync(inventoryMovementHistoryDTO, serviceHeader);
                                    }
                                }
                            }
                        }
                    }

                    // The method's result depends only on the bulk save writing at least one row,
                    // not on whether the stock updates succeeded.
                    result = cb.RowCount > 0;
                }, journalCollection);
            }

            return result;
        }

        /// <summary>
        /// Returns true as soon as the entry is flagged as reversed, even when the stock update or
        /// history write that follows fails. Flagging first means a second call on the same entry
        /// returns false and skips the restock, so stock is not added back twice.
        /// </summary>
        public bool ReverseAutoshopReceivableEntry(Guid autoshopReceivableEntryId, ServiceHeader serviceHeader)
        {
            var result = false;

            if (MarkAutoshopReceivableEntryReversed(autoshopReceivableEntryId, serviceHeader))
            {
                result = true;
                // Re-read after flagging so the quantity and descriptions come from the stored
                // entry.
                var autoshopReceivableEntryDTO = this.FindAutoshopReceivableEntry(autoshopReceivableEntryId, serviceHeader);
                if (autoshopReceivableEntryDTO != null)
                {
                    var inventoryDTO = this._inventoryAppService.FindInventory(autoshopReceivableEntryDTO.InventoryId, serviceHeader);
                    if (inventoryDTO != null)
                    {
                        // Stock of 7 and an entry quantity of 3 give 10; the history row records a
                        // positive Quantity of 3 and Balance 10, mirroring the negative row
                        // written during posting.
                        inventoryDTO.Quantity += autoshopReceivableEntryDTO.Quantity;
                        var resultIt = this._inventoryAppService.UpdateInventory(inventoryDTO, serviceHeader);
                        if (resultIt)
                        {
                            var inventoryMovementHistoryDTO = new InventoryMovementHistoryDTO()
                            {
                                InventoryId = inventoryDTO.Id,
                                Details = string.Format("Reversal {0} > Primary Description: {1} Secondary Description: {2}", autoshopReceivableEntryDTO.AutoshopReceivablePaddedVoucherNumber, autoshopReceivableEntryDTO.PrimaryDescription, autoshopReceivableEntryDTO.SecondaryDescription),
                                Quantity = autoshopReceivableEntryDTO.Quantity,
                                Balance = inventoryDTO.Quantity,
                                Source = serviceHeader.ApplicationUserName,
                                Destination = null,
                            };

                            this._inventoryMovementHistoryAppService.AddNewInventoryMovementHistory(inventoryMovementHistoryDTO, serviceHeader);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the projected entry, or null when no entry has that Id.
        /// </summary>
        private AutoshopReceivableEntryDTO FindAutoshopReceivableEntry(Guid autoshopReceivableEntryId, ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var autoshopReceivableEntry = this._autoshopReceivableEntryRepository.Get(autoshopReceivableEntryId, serviceHeader);

                if (autoshopReceivableEntry != null)
                {
                    return autoshopReceivableEntry.ProjectedAs<AutoshopReceivableEntryDTO>();
                }
            }

            return null;
        }

        /// <summary>
        /// Returns false for an empty Guid, an unknown entry, an entry already reversed, or a save
        /// that changed no rows. Unlike AddAutoshopReceivable, it requires at least one row to be
        /// saved.
        /// </summary>
        private bool MarkAutoshopReceivableEntryReversed(Guid autoshopReceivableEntryId, ServiceHeader serviceHeader)
        {
            var result = false;

            if (autoshopReceivableEntryId == Guid.Empty) return result;

            using (var scope = this._dbContextScopeFactory.Create())
            {
                var autoshopReceivableEntry = this._autoshopReceivableEntryRepository.Get(autoshopReceivableEntryId, serviceHeader);
                if (autoshopReceivableEntry != null && ! autoshopReceivableEntry.IsReversed)
                {
                    autoshopReceivableEntry.IsReversed = true;
                    result = scope.SaveChanges(serviceHeader) > 0;//dbcontextscope saveChanges handles commit on completion.
                }
            }

            return result;
        }

        #endregion

    }
}
