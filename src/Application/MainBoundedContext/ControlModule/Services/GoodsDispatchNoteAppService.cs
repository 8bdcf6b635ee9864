/*
 * Manages goods dispatch notes, which issue inventory stock and fixed assets against requisition
 * items. Adding a note writes only the header, with the next reference number; items are attached
 * later by UpdateGoodsDispatchNoteItemsAsync. That method checks stock or in-store assets against
 * the requisition and saves the new items. It then lowers inventory or allocates assets, records
 * movement history, updates requisition item and requisition statuses, and bulk-posts stock issue
 * journals. Cancelling works the other way: it restores stock, returns assets to store, rejects
 * the requisition items, reopens their requisitions, marks the note cancelled and reverses the
 * unlocked inventory journals. Write methods open their own context scope from the factory, and
 * lookups use read-only scopes that return DTOs.
 */
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.AdministrationModule.Services;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Application.MainBoundedContext.DTO.ControlModule;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.Services;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.PostingPeriodAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.AssetAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.AssetMovementHistoryAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.GoodsDispatchNoteAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.GoodsDispatchNoteItemAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.InventoryAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.InventoryMovementHistoryAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.RequisitionAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.RequisitionItemAgg;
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
    /// Provides services around the GoodsDispatchNote Aggregate Root.
    /// </summary>
    public class GoodsDispatchNoteAppService : IGoodsDispatchNoteAppService
    {
        /// <summary>
        /// Every method takes a new scope from this factory, either writable or read-only, so
        /// changes made through the repositories are saved only by that scope's SaveChangesAsync.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<GoodsDispatchNote> _goodsDispatchNoteRepository;
        private readonly IRepository<GoodsDispatchNoteItem> _goodsDispatchNoteItemRepository;
        private readonly IRepository<AssetMovementHistory> _assetMovementHistoryRepository;
        private readonly IInventoryAppService _inventoryAppService;
        private readonly IAssetAppService _assetAppService;
        private readonly IRequisitionAppService _requisitionAppService;
        private readonly IRepository<RequisitionItem> _requisitionItemRepository;
        private readonly IRepository<Requisition> _requisitionRepository;
        private readonly IInventoryMovementHistoryAppService _inventoryMovementHistoryAppService;
        private readonly IPostingPeriodAppService _postingPeriodAppService;
        /// <summary>
        /// Used only for inventory dispatches, to post each stock issue journal as a double entry
        /// and then bulk-save the collected journals.
        /// </summary>
        private readonly IJournalEntryPostingService _journalEntryPostingService;
        /// <summary>
        /// Used only by the cancellation path, to find, read and reverse the journals that earlier
        /// inventory dispatches posted.
        /// </summary>
        private readonly IJournalAppService _journalAppService;

        /// <summary>
        /// Parameterized Constructor
        /// </summary>
        /// <param name="dbContextScopeFactory">Provides an abstraction for resolution of the effective DbContext instance to use for a given operation and manages the creation and disposal of that DbContext instance.</param>
        /// <param name="goodsDispatchNoteRepository">The goodsDispatchNoteRepository to be injected</param>
        /// <param name="inventoryAppService">The inventoryAppService to be injected.</param>
        /// <param name="requisitionAppService">The requisitionAppService to be injected</param>
        /// <param name="assetMovementHistoryRepository"></param>
        /// <param name="assetAppService"></param>
        /// <param name="requisitionItemRepository"></param>
        /// <param name="requisitionRepository"></param>
        /// <param name="goodsDispatchNoteItemRepository"></param>
        /// <param name="inventoryMovementHistoryAppService"></param>
        public GoodsDispatchNoteAppService(
                IDbContextScopeFactory dbContextScopeFactory,
                IRepository<GoodsDispatchNote> goodsDispatchNoteRepository,
                IRepository<GoodsDispatchNoteItem> goodsDispatchNoteItemRepository,
                IInventoryAppService inventoryAppService, IAssetAppService assetAppService, IRequisitionAppService requisitionAppService, IRepository<RequisitionItem> requisitionItemRepository,
                IRepository<Requisition> requisitionRepository, IRepository<AssetMovementHistory> assetMovementHistoryRepository, IInventoryMovementHistoryAppService inventoryMovementHistoryAppService, IPostingPeriodAppService postingPeriodAppService, IJournalEntryPostingService journalEntryPostingService, IJournalAppService journalAppService)
        {
            // Every dependency is checked before any field is assigned, so a null argument stops
            // construction with an ArgumentNullException that names the parameter, and no
            // half-built service is returned.
            if (dbContextScopeFactory == null)
            {
                //The exception type is carefully selected.
                //See http://stackoverflow.com/questions/1127798/avoid-publicly-visible-constructors-and-allow-inheritance
                throw new ArgumentNullException("dbContextScopeFactory");
            }

            if (goodsDispatchNoteRepository == null)
            {
                //The exception type is carefully selected.
                //See http://stackoverflow.com/questions/1127798/avoid-publicly-visible-constructors-and-allow-inheritance
                throw new ArgumentNullException("goodsDispatchNoteRepository");
            }

            if (goodsDispatchNoteItemRepository == null)
            {
                //The exception type is carefully selected.
                //See http://stackoverflow.com/questions/1127798/avoid-publicly-visible-constructors-and-allow-inheritance
                throw new ArgumentNullException("goodsDispatchNoteItemRepository");
            }

            if (inventoryAppService == null)
            {
                //The exception type is carefully selected.
                //See http://stackoverflow.com/questions/1127798/avoid-publicly-visible-constructors-and-allow-inheritance
                throw new ArgumentNullException("inventoryAppService");
            }

            if (assetAppService == null)
            {
                //The exception type is carefully selected.
                //See http://stackoverflow.com/questions/1127798/avoid-publicly-visible-constructors-and-allow-inheritance
                throw new ArgumentNullException("assetAppService");
            }

            if (requisitionAppService == null)
            {
                //The exception type is carefully selected.
                //See http://stackoverflow.com/questions/1127798/avoid-publicly-visible-constructors-and-allow-inheritance
                throw new ArgumentNullException("requisitionAppService");
            }

            if (requisitionItemRepository == null)
            {
                //The exception type is carefully selected.
                //See http://stackoverflow.com/questions/1127798/avoid-publicly-visible-constructors-and-allow-inheritance
                throw new ArgumentNullException("requisitionItemRepository");
            }

            if (requisitionRepository == null)
            {
                //The exception type is carefully selected.
                //See http://stackoverflow.com/questions/1127798/avoid-publicly-visible-constructors-and-allow-inheritance
                throw new ArgumentNullException("requisitionRepository");
            }

            if (assetMovementHistoryRepository == null)
            {
                //The exception type is carefully selected.
                //See http://stackoverflow.com/questions/1127798/avoid-publicly-visible-constructors-and-allow-inheritance
                throw new ArgumentNullException("assetMovementHistoryRepository");
            }
            if (inventoryMovementHistoryAppService == null)
            {
                throw new ArgumentNullException("inventoryMovementHistoryAppService");
            }

            if (postingPeriodAppService == null)
            {
                throw new ArgumentNullException("postingPeriodAppService");
            }

            if (journalEntryPostingService == null)
            {
                throw new ArgumentNullException("journalEntryPostingService");
            }

            if (journalAppService == null)
            {
                throw new ArgumentNullException("journalAppService");
            }

            // These assignments run only after all thirteen checks have passed, so later methods
            // can use every field without null checks.
            _dbContextScopeFactory = dbContextScopeFactory;
            _goodsDispatchNoteRepository = goodsDispatchNoteRepository;
            _goodsDispatchNoteItemRepository = goodsDispatchNoteItemRepository;
            _inventoryAppService = inventoryAppService;
            _requisitionAppService = requisitionAppService;
            _requisitionItemRepository = requisitionItemRepository;
            _requisitionRepository = requisitionRepository;
            _assetMovementHistoryRepository = assetMovementHistoryRepository;
            _assetAppService = assetAppService;
            _inventoryMovementHistoryAppService = inventoryMovementHistoryAppService;
            _postingPeriodAppService = postingPeriodAppService;
            _journalEntryPostingService = journalEntryPostingService;
            _journalAppService = journalAppService;
        }

        /// <summary>
        /// Adds a new GoodsDispatchNote
        /// </summary>
        /// <param name="goodsDispatchNoteDTO">The goodsDispatchNoteDTO to be added.</param>
        /// <param name="serviceHeader"></param>
        /// <returns>The added goodsDispatchNoteDTO or null.</returns>
        public async Task<GoodsDispatchNoteDTO> AddNewGoodsDispatchNoteAsync(GoodsDispatchNoteDTO goodsDispatchNoteDTO, ServiceHeader serviceHeader)
        {
            // The DTO is projected onto the binding model only to validate it; all error messages
            // are joined with new lines into one exception message, so an invalid DTO stops the
            // call before any scope is opened or anything is written.
            var goodsDispatchNoteDTOValidator = goodsDispatchNoteDTO.ProjectedAs<GoodsDispatchNoteBindingModel>();
            goodsDispatchNoteDTOValidator.ValidateAll();

            if (goodsDispatchNoteDTOValidator.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, goodsDispatchNoteDTOValidator.ErrorMessages));

            GoodsDispatchNoteDTO newlyAddedGoodsDispatchNote;

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                #region Create the GoodsDispatchDetail
                // A new note takes department, branch, location, employee and status from the DTO;
                // the last three arguments are the cancellation date, user and remarks, which a
                // new note does not have, so they are passed as null.
                var goodsDispatchNote = GoodsDispatchNoteFactory.CreateDispatch(
                    goodsDispatchNoteDTO.DepartmentId,
                    goodsDispatchNoteDTO.BranchId,
                    goodsDispatchNoteDTO.LocationId,
                    goodsDispatchNoteDTO.EmployeeId,
                    goodsDispatchNoteDTO.Status,
                    null,
                    null,
                    null);

                // The reference number is one more than the largest one in the prefixed table, and
                // ISNULL makes the first note get 1 when the table is empty (0 + 1). For example,
                // if the highest existing reference is 41, the new note gets 42.
                goodsDispatchNote.ReferenceNumber = _goodsDispatchNoteRepository.DatabaseSqlQuery<int>($"SELECT ISNULL(MAX(ReferenceNumber),0) + 1 AS Expr1 FROM {DefaultSettings.Instance.TablePrefix}GoodsDispatchNotes", serviceHeader).FirstOrDefault();

                _goodsDispatchNoteRepository.Add(goodsDispatchNote, serviceHeader);
                #endregion

                // Save the context
                var result = await dbContextScope.SaveChangesAsync(serviceHeader) > 0 ? goodsDispatchNote.ProjectedAs<GoodsDispatchNoteDTO>() : null;

                // The result is null when the save reports no affected rows; otherwise it is the
                // saved entity projected back to a DTO, which then carries the generated id and
                // reference number.
                newlyAddedGoodsDispatchNote = result;
            }

            return newlyAddedGoodsDispatchNote;
        }

        /// <summary>
        /// Cancels a GoodsDispatchNote
        /// </summary>
        /// <param name="goodsDispatchNoteDTO">The goodsDispatchNoteDTO to be canceled.</param>
        /// <param name="serviceHeader"></param>
        /// <returns>True if the goodsDispatchNote was successfully cancelled, else false.</returns>
        public async Task<bool> CancelGoodsDispatchNoteAsync(GoodsDispatchNoteDTO goodsDispatchNoteDTO, ServiceHeader serviceHeader)
        {
            // Item updates below overwrite this flag, but the save of the note status near the end
            // sets its final value.
            var result = false;
            // The items are captured as DTOs before the scope ends, because the journal reversal
            // that runs after the scope needs their ids and item types.
            var goodsDispatchNoteItemDTOs = new List<GoodsDispatchNoteItemDTO>();

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                // The tracked entity is loaded with its items; the DTO passed in is used only for
                // its id here and, further down, as the carrier of the cancelled status.
                var goodsDispatchNote = await _goodsDispatchNoteRepository.GetAsync(goodsDispatchNoteDTO.Id, serviceHeader);

                if (goodsDispatchNote.GoodsDispatchNoteItems != null && goodsDispatchNote.GoodsDispatchNoteItems.Any())
                {
                    goodsDispatchNoteItemDTOs = goodsDispatchNote.GoodsDispatchNoteItems.ProjectedAsCollection<GoodsDispatchNoteItemDTO>();
                    foreach (var item in goodsDispatchNote.GoodsDispatchNoteItems)
                    {
                        #region Update inventory
                        // The item type chooses how stock is restored; items of any other type
                        // skip this part and only have their requisition item reset.
                        if (item.ItemRegister.ItemType == (byte)(ItemRegisterType.InventoryItem)) //Inventory item
                        {
                            //Find the inventory item
                            var inventoryItem = await _inventoryAppService.FindInventoryItemAsync(item.ItemRegisterId, serviceHeader);
                            // A dispatch subtracted this quantity, so cancelling adds it back. For
                            // example, 10 in stock with 4 dispatched left 6; cancelling brings it
                            // back to 10.
                            inventoryItem.Quantity += item.Quantity;
                            result = await _inventoryAppService.UpdateInventoryAsync(inventoryItem, serviceHeader);
                        }
                        else if (item.ItemRegister.ItemType == (byte)(ItemRegisterType.FixedAssetItem)) //Fixed Asset Item
                        {
                            //Find the asset items
                            var assetItems = await _assetAppService.FindAssetsByGoodsDispatchNoteIdAsync(goodsDispatchNoteDTO.Id, serviceHeader);

                            foreach (var asset in assetItems)
                            {
                                //Find from asset movement where this asset dispatch item was involved
                                var assetItemMovementHistory = await _assetAppService.FindLatestAssetMovementHistoryByAssetIdAsync(asset.Id, serviceHeader);

                                // When a movement record exists, the asset goes back to that
                                // record's source department and location; both are read through
                                // .Value, so they must be set on the latest record.
                                if (assetItemMovementHistory != null)
                                {
                                    asset.DepartmentId = assetItemMovementHistory.SourceDepartmentId.Value;
                                    asset.LocationId = assetItemMovementHistory.SourceLocationId.Value;
                                }

                                // Setting InStore and clearing the note link with Guid.Empty makes
                                // the asset pass the InStore filter in
                                // UpdateGoodsDispatchNoteItemsAsync again, and stops it from being
                                // found by this note's id.
                                asset.Status = (byte)AssetStatus.InStore;   // Reset the asset status
                                asset.GoodsDispatchNoteId = Guid.Empty;
                                result = await _assetAppService.UpdateAssetAsync(asset, serviceHeader);
                            }
                        }
                        #endregion

                        #region Reset allocated quantities and status on RequisitionItem

                        // The requisition item is marked Reject and its received quantity is set
                        // to zero, whatever the item type, so the dispatch no longer counts
                        // against it.
                        var requisitionItem = _requisitionItemRepository.Get(item.RequisitionItemId, serviceHeader);
                        requisitionItem.Status = (byte)ItemRegisterStatus.Reject;
                        requisitionItem.QuantityReceived = 0;

                        await _requisitionAppService.UpdateRequisitionItemAsync(requisitionItem.ProjectedAs<RequisitionItemDTO>(), serviceHeader);

                        var requisition = _requisitionRepository.Get(requisitionItem.RequisitionId, serviceHeader);
                        // The parent requisition is updated only when it is not already Open,
                        // which avoids a redundant update when several items share one
                        // requisition.
                        if (requisition.Status != (byte)RequestStatus.Open)
                        {
                            requisition.Status = (byte)RequestStatus.Open; //Open
                            await _requisitionAppService.UpdateRequisitionAsync(requisition.ProjectedAs<RequisitionDTO>(), serviceHeader);
                        }

                        #endregion
                    }
                }

                #region update delivery note status
                // The cancelled status, local time and current user are written onto the caller's
                // DTO, so the caller's object changes too, and UpdateGoodsDispatchNoteAsync passes
                // these values to the factory.
                goodsDispatchNoteDTO.Status = (byte)GoodsDispatchNoteStatus.Cancelled;
                goodsDispatchNoteDTO.CancelledDate = DateTime.Now;
                goodsDispatchNoteDTO.CancelledBy = serviceHeader.ApplicationUserName;

                // The update validates the DTO and merges it into the stored note; its own return
                // value is ignored, and the outcome comes from the save on the next line.
                await UpdateGoodsDispatchNoteAsync(goodsDispatchNoteDTO, serviceHeader);
                result = await dbContextScope.SaveChangesAsync(serviceHeader) > 0;
                #endregion
            }

            // Reversal runs only after the scope is disposed and the save reported changes, and it
            // gets only inventory items, because UpdateGoodsDispatchNoteItemsAsync posts journals
            // only for inventory dispatches.
            if (result)
            {
                //Reverse posting
                ReverseGoodsDispatchNotePosting(goodsDispatchNoteItemDTOs.Where(x => x.ItemRegisterItemType == (byte)ItemRegisterType.InventoryItem).ToList(), serviceHeader);
            }

            // Returns false when the final save reported no affected rows, even if inventory or
            // asset updates succeeded earlier.
            return result;
        }

        /// <summary>
        /// Finds a matching GoodsDispatchNote by GoodsDispatchNoteId or null.
        /// </summary>
        /// <param name="goodsDispatchNoteId"></param>
        /// <param name="serviceHeader">The service header instance</param>
        /// <returns>The matching goodsDispatchNote or null.</returns>
        public async Task<GoodsDispatchNoteDTO> FindGoodsDispatchNoteAsync(Guid goodsDispatchNoteId, ServiceHeader serviceHeader)
        {
            GoodsDispatchNoteDTO goodsDispatchNoteDTO;

            // The read-only scope serves only the lookup, and the repository projects the entity
            // straight to a DTO.
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                goodsDispatchNoteDTO = await _goodsDispatchNoteRepository.GetAsync<GoodsDispatchNoteDTO>(goodsDispatchNoteId, serviceHeader);
            }
            return goodsDispatchNoteDTO;
        }

        /// <summary>
        /// Synchronous counterpart of FindGoodsDispatchNoteAsync with the same read-only scope and
        /// projection.
        /// </summary>
        public GoodsDispatchNoteDTO FindGoodsDispatchNote(Guid goodsDispatchNoteId, ServiceHeader serviceHeader)
        {
            GoodsDispatchNoteDTO goodsDispatchNoteDTO;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                goodsDispatchNoteDTO = _goodsDispatchNoteRepository.Get<GoodsDispatchNoteDTO>(goodsDispatchNoteId, serviceHeader);
            }
            return goodsDispatchNoteDTO;
        }

        /// <summary>
        /// Finds all GoodsDispatchNotes
        /// </summary>
        /// <param name="serviceHeader">The service header instance</param>
        /// <returns>The list of goodsDispatchNoteDTO or an empty list.</returns>
        public async Task<List<GoodsDispatchNoteDTO>> FindGoodsDispatchNotesAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Returns every note, without paging or filtering, projected to DTOs.
                return await _goodsDispatchNoteRepository.GetAllAsync<GoodsDispatchNoteDTO>(serviceHeader);
            }
        }

        /// <summary>
        /// Finds all paged GoodsDispatchNotes
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="serviceHeader">The service header instance</param>
        /// <returns>The list of matching goodsDispatchNoteDTOs or an empty list.</returns>
        public async Task<PageCollectionInfo<GoodsDispatchNoteDTO>> FindGoodsDispatchNotesAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Uses the default specification and SequentialId as the single sort field; the
                // paged overloads in this class pass the same sort field and flag to the
                // repository.
                var spec = GoodsDispatchNoteSpecifications.DefaultSpec();
                var sortOrder = "SequentialId"; //Sort
                var sortFieldCollection = new List<string> { sortOrder };

                return await _goodsDispatchNoteRepository.AllMatchingPagedAsync<GoodsDispatchNoteDTO>(spec, pageIndex, pageSize, sortFieldCollection, true, serviceHeader, null);
            }
        }

        /// <summary>
        /// Finds the paged list of GoodsDispatchNote matching the specified search criteria or empty list.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="serviceHeader">The service header instance</param>
        /// <returns>The paged list of matching goodsDispatchNoteDTOs or an empty list.</returns>
        public async Task<PageCollectionInfo<GoodsDispatchNoteDTO>> FindGoodsDispatchNotesAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Blank or whitespace-only text falls back to the default specification, so an
                // empty search pages through all notes instead of matching nothing.
                var spec = string.IsNullOrWhiteSpace(text) ? GoodsDispatchNoteSpecifications.DefaultSpec() : GoodsDispatchNoteSpecifications.GoodsDispatchNoteFullText(text);
                var sortOrder = "SequentialId"; //Sort in descending order
                var sortFieldCollection = new List<string> { sortOrder };

                return await _goodsDispatchNoteRepository.AllMatchingPagedAsync<GoodsDispatchNoteDTO>(spec, pageIndex, pageSize, sortFieldCollection, true, serviceHeader, null);
            }
        }
        public async Task<PageCollectionInfo<GoodsDispatchNoteDTO>> FindGoodsDispatchNotesAsync(int status, DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Status, text and date range all go into one specification; unlike the text-only
                // overload, blank text gets no fallback here.
                var spec = GoodsDispatchNoteSpecifications.GoodsDispatchNoteByTextWithDateRange(status, text, startDate, endDate);
                var sortOrder = "SequentialId"; //Sort in descending order
                var sortFieldCollection = new List<string> { sortOrder };

                return await _goodsDispatchNoteRepository.AllMatchingPagedAsync<GoodsDispatchNoteDTO>(spec, pageIndex, pageSize, sortFieldCollection, true, serviceHeader, null);
            }
        }

        /// <summary>
        /// Removes the specified GoodsDispatchNote
        /// </summary>
        /// <param name="goodsDispatchNoteId">The GoodsDispatchNote to be removed.</param>
        /// <param name="serviceHeader"></param>
        /// <returns>True if the goodsDispatchNote was successfully removed else false.</returns>
        public async Task<bool> RemoveGoodsDispatchNoteAsync(Guid goodsDispatchNoteId, ServiceHeader serviceHeader)
        {
            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                // If no note has this id, nothing is removed, but the save still runs, and its
                // affected row count decides the result.
                var persisted = await _goodsDispatchNoteRepository.GetAsync(goodsDispatchNoteId, serviceHeader);

                if (persisted != null)
                {
                    // Each item is removed through RemoveGoodsDispatchNoteItemAsync, which opens
                    // and saves its own scope. The header is removed after that. Removal does not
                    // restore inventory, assets or requisitions as cancellation does.
                    var goodsDispatchNoteItems = await FindGoodsDispatchNoteItemsByGoodsDispatchNoteIdAsync(goodsDispatchNoteId, serviceHeader);

                    if (goodsDispatchNoteItems != null && goodsDispatchNoteItems.Any())
                    {
                        foreach (var goodsDispatchNoteItemDTO in goodsDispatchNoteItems)
                        {
                            await RemoveGoodsDispatchNoteItemAsync(goodsDispatchNoteItemDTO.Id, serviceHeader);
                        }
                    }

                    _goodsDispatchNoteRepository.Remove(persisted, serviceHeader);
                }

                return await dbContextScope.SaveChangesAsync(serviceHeader) > 0;
            }
        }

        /// <summary>
        /// Updates an existing GoodsDispatchNote
        /// </summary>
        /// <param name="goodsDispatchNoteDTO">The goodsDispatchNoteDTO to be updated.</param>
        /// <param name="serviceHeader"></param>
        /// <returns>True if the goodsDispatchNoteDTO was successfully updated, else false.</returns>
        public async Task<bool> UpdateGoodsDispatchNoteAsync(GoodsDispatchNoteDTO goodsDispatchNoteDTO, ServiceHeader serviceHeader)
        {
            // The same binding model validation as for adding, so an invalid DTO throws before the
            // stored note is loaded.
            var goodsDispatchNoteDTOValidator = goodsDispatchNoteDTO.ProjectedAs<GoodsDispatchNoteBindingModel>();
            goodsDispatchNoteDTOValidator.ValidateAll();

            if (goodsDispatchNoteDTOValidator.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, goodsDispatchNoteDTOValidator.ErrorMessages));

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                var persisted = await _goodsDispatchNoteRepository.GetAsync(goodsDispatchNoteDTO.Id, serviceHeader);

                // A missing note skips the merge; the save then runs with nothing staged by this
                // method.
                if (persisted != null)
                {
                    // A new entity is built from the DTO, including the cancellation fields, and
                    // used as the source of values for the merge into the stored note.
                    var goodsDispatchNote = GoodsDispatchNoteFactory.CreateDispatch(
                    goodsDispatchNoteDTO.DepartmentId,
                    goodsDispatchNoteDTO.BranchId,
                    goodsDispatchNoteDTO.LocationId,
                    goodsDispatchNoteDTO.EmployeeId,
                    goodsDispatchNoteDTO.Status,
                    goodsDispatchNoteDTO.CancelledDate,
                    goodsDispatchNoteDTO.CancelledBy,
                    goodsDispatchNoteDTO.CancellationRemarks);

                    // The stored reference number is copied over, so an update keeps the number
                    // given at creation whatever the DTO holds.
                    goodsDispatchNote.ReferenceNumber = persisted.ReferenceNumber;
                    _goodsDispatchNoteRepository.Merge(persisted, goodsDispatchNote, serviceHeader);
                }

                // Save the changes
                return await dbContextScope.SaveChangesAsync(serviceHeader) > 0;
            }
        }

        /// <summary>
        /// Reverses the unlocked journals posted for the supplied dispatch items
        /// </summary>
        /// <param name="goodsDispatchNoteItemDTOs"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        private bool ReverseGoodsDispatchNotePosting(List<GoodsDispatchNoteItemDTO> goodsDispatchNoteItemDTOs, ServiceHeader serviceHeader)
        {
            // Returns false for a null or empty list without reading any journal.
            var result = false;

            if (goodsDispatchNoteItemDTOs == null || !goodsDispatchNoteItemDTOs.Any())
                return result;

            foreach (var goodsDispatchNoteItemDTO in goodsDispatchNoteItemDTOs)
            {
                //Track journal summaries for each item for potential reversal
                var journalSummaryDTOs = _journalAppService.FindJournalSummaryDTOs(new Guid[] { goodsDispatchNoteItemDTO.Id }, serviceHeader);

                if (journalSummaryDTOs != null && journalSummaryDTOs.Any())
                {
                    var journalDTOs = new List<JournalDTO>();

                    //Find any journal lines that are not locked
                    foreach (var summaryDTO in journalSummaryDTOs)
                    {
                        // Locked journals are skipped and stay as posted; only unlocked ones are
                        // loaded for reversal.
                        if (!summaryDTO.IsLocked)
                        {
                            var journalDTO = _journalAppService.FindJournal(summaryDTO.Id, serviceHeader);

                            if (journalDTO != null)
                                journalDTOs.Add(journalDTO);
                        }
                    }

                    //Reverse them all in a single journal
                    result = _journalAppService.ReverseJournals(null, null, (int)JournalTransactionType.StockIssue, serviceHeader, journalDTOs.ToArray()).Item1;
                }
            }

            // The flag is overwritten for each item, so it holds the outcome for the last item
            // that had journal summaries, or false when none had any.
            return result;
        }

        #region GoodsDispatchNoteItems

        /// <summary>
        /// Finds the matching GoodsDispatchNoteItem based on the supplied goodsDispatchNoteItemId or null.
        /// </summary>
        /// <param name="goodsDispatchNoteItemId"></param>
        /// <param name="serviceHeader">The service header instance</param>
        /// <returns>The matching goodsDispatchNoteItemDTO or null.</returns>
        public async Task<GoodsDispatchNoteItemDTO> FindGoodsDispatchNoteItemAsync(Guid goodsDispatchNoteItemId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Projects the matching item straight to a DTO inside a read-only scope; the
                // summary says null is returned when no item matches.
                return await _goodsDispatchNoteItemRepository.GetAsync<GoodsDispatchNoteItemDTO>(goodsDispatchNoteItemId, serviceHeader);
            }
        }

        /// <summary>
        /// Finds a matching list of GoodsDispatchNoteItems or an empty list.
        /// </summary>
        /// <param name="serviceHeader">The service header instance</param>
        /// <returns>The list of matching goodsDispatchNoteItemDTOs or an empty list.</returns>
        public async Task<List<GoodsDispatchNoteItemDTO>> FindGoodsDispatchNoteItemsAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = GoodsDispatchNoteItemSpecifications.DefaultSpec();
                // The default item specification is applied, so the set returned depends on that
                // specification rather than on any note or requisition.
                return await _goodsDispatchNoteItemRepository.AllMatchingAsync<GoodsDispatchNoteItemDTO>(spec, serviceHeader);
            }
        }

        /// <summary>
        /// Finds all the GoodsDispatchNoteItems by RequisitionItem
        /// </summary>
        /// <param name="requisitionItemId"></param>
        public async Task<List<GoodsDispatchNoteItemDTO>> FindGoodsDispatchNoteItemsByRequisitionItemIdAsync(Guid requisitionItemId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Returns every dispatch item raised against one requisition item, across all
                // notes.
                var spec = GoodsDispatchNoteItemSpecifications.GoodsDispatchNoteItemWithRequisitionItemId(requisitionItemId);
                return await _goodsDispatchNoteItemRepository.AllMatchingAsync<GoodsDispatchNoteItemDTO>(spec, serviceHeader);
            }
        }

        public async Task<PageCollectionInfo<GoodsDispatchNoteItemDTO>> FindGoodsDispatchNoteItemsByGoodsDispatchNoteIdFilterInPageAsync(Guid goodsDispatchNoteId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Limits the page to one note's items and applies the text filter through the
                // specification, sorted by SequentialId like the note queries.
                var spec = GoodsDispatchNoteItemSpecifications.GoodsDispatchNoteItemByGoodsDispatchNoteIdWithText(goodsDispatchNoteId, text);
                var sortOrder = "SequentialId"; //Sort in descending order
                var sortFieldCollection = new List<string> { sortOrder };

                return await _goodsDispatchNoteItemRepository.AllMatchingPagedAsync<GoodsDispatchNoteItemDTO>(spec, pageIndex, pageSize, sortFieldCollection, true, serviceHeader, null);
            }
        }

        /// <summary>
        /// Finds all the GoodsDispatchNoteItems by GoodsDispatchNoteId
        /// </summary>
        /// <param name="goodsDispatchNoteId"></param>
        public async Task<List<GoodsDispatchNoteItemDTO>> FindGoodsDispatchNoteItemsByGoodsDispatchNoteIdAsync(Guid goodsDispatchNoteId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // RemoveGoodsDispatchNoteAsync uses this lookup to find the items it must delete
                // before the header.
                var spec = GoodsDispatchNoteItemSpecifications.GoodsDispatchNoteItemWithGoodsDispatchNoteId(goodsDispatchNoteId);
                return await _goodsDispatchNoteItemRepository.AllMatchingAsync<GoodsDispatchNoteItemDTO>(spec, serviceHeader);
            }
        }

        /// <summary>
        /// Removes the specified GoodsDispatchNoteItems
        /// </summary>
        /// <param name="goodsDispatchNoteItems">The list of goodsDispatchNoteItem to be removed.</param>
        /// <param name="serviceHeader"></param>
        /// <returns>True if the GoodsDispatchNoteItems were successfully removed else false.</returns>
        public async Task<bool> RemoveGoodsDispatchNoteItemAsync(List<GoodsDispatchNoteItemDTO> goodsDispatchNoteItems, ServiceHeader serviceHeader)
        {
            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                // DTOs with an empty id were never saved and are skipped, and ids that no longer
                // exist are ignored; all removals share one save.
                foreach (var goodsDispatchNoteItemDTO in goodsDispatchNoteItems)
                {
                    if (goodsDispatchNoteItemDTO.Id != Guid.Empty)
                    {
                        var goodsDispatchNoteItem = _goodsDispatchNoteItemRepository.Get(goodsDispatchNoteItemDTO.Id, serviceHeader);
                        if (goodsDispatchNoteItem != null)
                        {
                            _goodsDispatchNoteItemRepository.Remove(goodsDispatchNoteItem, serviceHeader);
                        }
                    }
                }

                //Save changes
                return await dbContextScope.SaveChangesAsync(serviceHeader) > 0;
            }
        }

        /// <summary>
        /// Removes the specified GoodsDispatchNoteItem
        /// </summary>
        /// <param name="goodsDispatchNoteItemId">The goodsDispatchNoteItemId to be removed.</param>
        /// <param name="serviceHeader"></param>
        /// <returns>True if the goodsDispatchNoteItem was successfully removed else false.</returns>
        public async Task<bool> RemoveGoodsDispatchNoteItemAsync(Guid goodsDispatchNoteItemId, ServiceHeader serviceHeader)
        {
            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                // A missing item stages no change, and the result comes from the save that
                // follows.
                var goodsDispatchNoteItem = await _goodsDispatchNoteItemRepository.GetAsync(goodsDispatchNoteItemId, serviceHeader);
                if (goodsDispatchNoteItem != null)
                {
                    _goodsDispatchNoteItemRepository.Remove(goodsDispatchNoteItem, serviceHeader);
                }

                return await dbContextScope.SaveChangesAsync(serviceHeader) > 0;
            }
        }

        /// <summary>
        /// Update the GoodsDispatchNoteItems in bulk
        /// </summary>
        /// <param name="goodsDispatchNoteId"></param>
        /// <param name="goodsDispatchNoteItems"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public async Task<bool> UpdateGoodsDispatchNoteItemsAsync(Guid goodsDispatchNoteId, List<GoodsDispatchNoteItemDTO> goodsDispatchNoteItems, ServiceHeader serviceHeader)
        {
            // A null or empty list returns false at once, before the posting period is checked.
            var result = false;

            if (goodsDispatchNoteItems != null && goodsDispatchNoteItems.Any())
            {
                #region Update GoodsDispatchNote items

                var goodsDispatchNoteItemDTOs = new List<GoodsDispatchNoteItemDTO>();

                //Check the postingPeriod dependency
                var postingPeriodDTO = _postingPeriodAppService.FindCurrentPostingPeriod(serviceHeader);
                if (postingPeriodDTO == null)
                    throw new InvalidOperationException("Sorry, but posting period cannot be null!");

                using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
                {
                    foreach (var item in goodsDispatchNoteItems)
                    {
                        // The item type, cast from the DTO byte, chooses the validation; items of
                        // any other type are neither saved nor tracked.
                        switch ((ItemRegisterType)item.ItemRegisterItemType)
                        {
                            case ItemRegisterType.InventoryItem:
                                #region Validation
                                // Only the first inventory record returned for the item register
                                // is used as the balance.
                                var inventories = await _inventoryAppService.FindInventoryByItemRegisterIdAsync(item.ItemRegisterId, serviceHeader);

                                // When the item has no inventory record, it is neither added nor
                                // reported, and the loop goes on.
                                if (inventories != null && inventories.Any())
                                {
                                    var inventory = inventories.FirstOrDefault();
                                    var balanceQuantity = inventory != null ? inventory.Quantity : 0;

                                    // Stock must be positive and cover the dispatch. For example,
                                    // with a balance of 5, a dispatch of 5 passes and a dispatch
                                    // of 7 throws. Items that are already saved are checked here
                                    // too, even though they are not added again.
                                    if (balanceQuantity > 0 && balanceQuantity >= item.Quantity)
                                    {
                                        // Only items with an empty id are new; items that already
                                        // have an id pass through unchanged, so sending the full
                                        // list again does not duplicate them.
                                        if (item.Id == Guid.Empty)
                                        {
                                            var requisitionItem = await _requisitionItemRepository.GetAsync(item.RequisitionItemId, serviceHeader);

                                            // The requisition item must exist, must not be Closed,
                                            // and must have asked for at least this quantity. For
                                            // example, 10 requested and 12 dispatched throws.
                                            if (requisitionItem != null && requisitionItem.Quantity >= item.Quantity && requisitionItem.Status != (byte)ItemRegisterStatus.Closed)
                                            {
                                                var goodsDispatchNoteItem = GoodsDispatchNoteItemFactory.CreateGoodsDispatchNoteItem(goodsDispatchNoteId, item.ItemRegisterId, item.RequisitionItemId, item.Quantity);
                                                _goodsDispatchNoteItemRepository.Add(goodsDispatchNoteItem, serviceHeader);
                                                // The new id is written back into the DTO, so the
                                                // follow-up steps and the journal posted for this
                                                // item refer to the saved item.
                                                item.Id = goodsDispatchNoteItem.Id;
                                                // Only tracked items go through the stock, asset,
                                                // requisition and journal updates after the save.
                                                goodsDispatchNoteItemDTOs.Add(item); //Track item to update Stock colume on inventory
                                            }
                                            else
                                            {
                                                throw new InvalidOperationException(string.Format("{0} is either closed in the requisition, or quantity is above the quantity initially requested for.", item.ItemRegisterDescription));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        throw new InvalidOperationException(string.Format("The dispatch of '{0}' cannot be completed now. You are trying to dispatching more than the inventory can supply!", item.ItemRegisterDescription));
                                    }
                                }
                                #endregion

                                break;
                            case ItemRegisterType.FixedAssetItem:
                                #region Validation
                                var assets = await _assetAppService.FindAssetsByItemRegisterIdAsync(item.ItemRegisterId, serviceHeader);

                                if (assets != null && assets.Any())
                                {
                                    //Filter the assets
                                    var availableAssets = assets.Where(x => x.Status == (byte)AssetStatus.InStore).ToList();

                                    //Check if the item is available in the asset Inventory
                                    if (availableAssets != null && availableAssets.Any() && item.Id == Guid.Empty)
                                    {
                                        var requisitionItem = await _requisitionItemRepository.GetAsync(item.RequisitionItemId, serviceHeader);

                                        if (requisitionItem != null && requisitionItem.Quantity >= item.Quantity && requisitionItem.Status != (byte)ItemRegisterStatus.Closed)
                                        {
                                            var goodsDispatchNoteItem = GoodsDispatchNoteItemFactory.CreateGoodsDispatchNoteItem(goodsDispatchNoteId, item.ItemRegisterId, item.RequisitionItemId, item.Quantity);
                                            _goodsDispatchNoteItemRepository.Add(goodsDispatchNoteItem, serviceHeader);
                                            item.Id = goodsDispatchNoteItem.Id;
                                            goodsDispatchNoteItemDTOs.Add(item); //Track item
                                        }
                                        else
                                        {
                                            throw new InvalidOperationException(string.Format("{0} is either closed or quantity is above the quantity requested for.", item.ItemRegisterDescription));
                                        }
                                    }
                                }
                                else
                                {
                                    throw new InvalidOperationException(string.Format("The item '{0}' cannot be found in the asset register or it's already been allocated.", item.ItemRegisterDescription));
                                }
                                #endregion

                                break;
                            default:
                                break;
                        }
                    }
                    // Save the changes.
                    result = await dbContextScope.SaveChangesAsync(serviceHeader) > 0;
                }

                #endregion

                // The stock, asset and requisition updates run only when the item save reported
                // changes.
                if (result)
                {
                    #region Persist GoodsDispatchNote stock column
                    // Get a new GoodsDispatchNote
                    var goodsDispatchNoteDTO = await FindGoodsDispatchNoteAsync(goodsDispatchNoteId, serviceHeader);

                    if (goodsDispatchNoteDTO == null)
                        return result;

                    // Collect the journals for the trial balance.
                    var journals = new List<Journal>();

                    if (goodsDispatchNoteItemDTOs.Any())
                    {
                        //Now update asset or inventory from the items added above
                        foreach (var item in goodsDispatchNoteItemDTOs)
                        {
                            #region Update Requisition
                            // The requisition is found through the requisition id carried on the
                            // item DTO, not by loading the requisition item.
                            var requisition = await _requisitionAppService.FindRequisitionAsync(item.RequisitionItemRequisitionId, serviceHeader);

                            if (requisition != null)
                            {
                                var requisitionItems = await _requisitionAppService.FindRequisitionItemsByRequisitionIdAsync(requisition.Id, serviceHeader);
                                if (requisitionItems != null && requisitionItems.Any())
                                {
                                    var statusList = new List<int>();

                                    switch ((ItemRegisterType)item.ItemRegisterItemType)
                                    {
                                        case ItemRegisterType.InventoryItem:
                                            // This lookup differs from the
                                            // FindInventoryByItemRegisterIdAsync call used during
                                            // validation; if it returns null, the item gets no
                                            // stock, journal or history update, but its
                                            // requisition is still updated.
                                            var inventory = await _inventoryAppService.FindInventoryItemAsync(item.ItemRegisterId, serviceHeader); // Get the original inventory
                                            if (inventory != null)
                                            {
                                                // The dispatched quantity is taken off the stock;
                                                // for example, 20 in stock with 5 dispatched leaves
                                                // 15.
                                                inventory.Quantity -= item.Quantity;
                                                result = await _inventoryAppService.UpdateInventoryAsync(inventory, serviceHeader);

                                                // The journal and the movement history are written
                                                // only when the inventory update succeeded.
                                                if (result)
                                                {
                                                    #region Journal and Ledger for inventory
                                                    // A journal is posted only when both the inventory
                                                    // and expense chart of account ids are set and not
                                                    // empty; otherwise stock moves without any ledger
                                                    // entry.
                                                    if (inventory.ItemRegisterInventoryCategoryChartOfAccountId != null && inventory.ItemRegisterInventoryCategoryChartOfAccountId != Guid.Empty && inventory.ItemRegisterInventoryCategoryExpenseChartOfAccountId != null && inventory.ItemRegisterInventoryCategoryExpenseChartOfAccountId != Guid.Empty)
                                                    {
                                                        // Despite its name, the value is the line total: the
                                                        // estimated unit cost times the quantity. For
                                                        // example, 250 × 4 gives 1,000.
                                                        var unitPrice = inventory.ItemRegisterEstimatedUnitCost * item.Quantity; //We need to record the value not the quantity
                                                        // The narration combines the requisition's padded
                                                        // reference number, department and reason.
                                                        var narration = $"{requisition.PaddedReferenceNumber}:{requisition.DepartmentDescription}->{requisition.Reason}";
                                                        // The dispatch item id is passed as the journal's
                                                        // reference, which is how
                                                        // ReverseGoodsDispatchNotePosting finds these
                                                        // journals again when the note is cancelled.
                                                        var journal = JournalFactory.CreateJournal(null, postingPeriodDTO.Id, requisition.BranchId, item.Id, unitPrice, inventory.ItemRegisterDescription,
                                                            inventory.ItemRegisterDescription, narration,
                                                            (int)JournalTransactionType.StockIssue, (int)JournalTransactionStatus.Approved, null, serviceHeader, 0, false, false, (int)GLPostingPeriod.Jan);

                                                        // Post the change in balance to the Ledger for this transaction.
                                                        _journalEntryPostingService.PerformDoubleEntry(journal, inventory.ItemRegisterInventoryCategoryChartOfAccountId.Value, inventory.ItemRegisterInventoryCategoryExpenseChartOfAccountId.Value, null, null);

                                                        // Journals are collected here and saved together by
                                                        // a single BulkSave after all items are processed.
                                                        journals.Add(journal);
                                                    }
                                                    #endregion

                                                    #region InventoryMovementHistory
                                                    var inventoryMovementHistoryDTO = new InventoryMovementHistoryDTO
                                                    {
                                                        InventoryId = inventory.Id,
                                                        Details = $"Goods Dispatch Note -> Ref # {goodsDispatchNoteDTO?.ReferenceNumber}",
                                                        Quantity = (item.Quantity * -1), //Remember this is a dispatch item and is reversed
                                                        UnitCost = 0,
                                                        Balance = inventory.Quantity,
                                                        Source = serviceHeader.ApplicationUserName,
                                                        Destination = requisition?.CreatedBy
                                                    };

                                                    await _inventoryMovementHistoryAppService.AddNewInventoryMovementHistoryAsync(inventoryMovementHistoryDTO, serviceHeader);
                                                    #endregion
                                                }
                                            }
                                            break;

                                        case ItemRegisterType.FixedAssetItem:
                                            // The asset comes from the AssetId on the caller's
                                            // DTO, since validation only checked that some InStore
                                            // asset exists for the item register.
                                            var asset = await _assetAppService.FindAssetAsync(item.AssetId, serviceHeader); //Get original asset
                                            if (asset != null)
                                            {
                                                // The current location is kept before it is
                                                // overwritten, so the movement history can record
                                                // where the asset came from.
                                                var sourceLocation = asset.LocationId;

                                                // Marking the asset Allocated removes it from the
                                                // InStore set, and linking it to the note lets
                                                // cancellation find it through
                                                // FindAssetsByGoodsDispatchNoteIdAsync.
                                                asset.Status = (byte)AssetStatus.Allocated; //Assigned
                                                asset.DepartmentId = goodsDispatchNoteDTO.DepartmentId;
                                                asset.LocationId = goodsDispatchNoteDTO.LocationId;
                                                asset.GoodsDispatchNoteId = goodsDispatchNoteDTO.Id;
                                                result = await _assetAppService.UpdateAssetAsync(asset, serviceHeader);

                                                var details = $"Dispatch of {asset.FormattedAssetName} to {goodsDispatchNoteDTO.CustomerFullName} of {asset.DepartmentDescription}";
                                                // The movement record uses the item's source
                                                // department, the saved source location, and the
                                                // note's department and location as the destination.
                                                var assetMovementHistory = AssetMovementHistoryFactory.CreateAssetMovementHistory(asset.Id, item.SourceDepartmentId, goodsDispatchNoteDTO.DepartmentId, sourceLocation, goodsDispatchNoteDTO.LocationId, goodsDispatchNoteDTO.CreatedBy, goodsDispatchNoteDTO.CustomerFullName, details, (byte)AssetMovementHistoryType.ManualDispatchForDistribution);
                                                await _assetAppService.AddNewAssetMovementHistoryAsync(assetMovementHistory.ProjectedAs<AssetMovementHistoryDTO>(), serviceHeader);
                                            }

                                            break;
                                        default:
                                            break;
                                    }

                                    // The matching requisition item is taken from the list loaded
                                    // above, so changing it also changes the list that the status
                                    // check reads.
                                    var requisitionItemDTO = requisitionItems.Where(x => x.Id == item.RequisitionItemId).FirstOrDefault();
                                    // The received quantity is set to this dispatch's quantity in
                                    // both branches, not added to any earlier amount. Only an
                                    // exact match closes the item: with 10 requested, dispatching
                                    // 10 gives Closed and dispatching 6 gives Open with 6
                                    // received.
                                    if (requisitionItemDTO.Quantity == item.Quantity)
                                    {
                                        requisitionItemDTO.QuantityReceived = item.Quantity;
                                        requisitionItemDTO.Status = (byte)ItemRegisterStatus.Closed;
                                    }
                                    else
                                    {
                                        requisitionItemDTO.QuantityReceived = item.Quantity;
                                        requisitionItemDTO.Status = (byte)ItemRegisterStatus.Open;
                                    }

                                    result = await _requisitionAppService.UpdateRequisitionItemAsync(requisitionItemDTO, serviceHeader);

                                    // The list includes the item just updated, because
                                    // requisitionItemDTO is an element of requisitionItems, so its
                                    // new status counts.
                                    foreach (var rItem in requisitionItems)
                                    {
                                        statusList.Add(rItem.Status);
                                    }

                                    // Any Open item keeps the requisition Open. Closed items with
                                    // neither Open nor Reject items close it. A mix of Reject and
                                    // Closed items leaves it Open. Other mixes, such as only
                                    // Reject items, leave the status as it was.
                                    if (statusList.Contains((byte)RequestStatus.Open))
                                    {
                                        requisition.Status = (byte)RequestStatus.Open; //Continue
                                    }
                                    else if (!statusList.Contains((byte)RequestStatus.Open) && !statusList.Contains((byte)ItemRegisterStatus.Reject) && statusList.Contains((byte)ItemRegisterStatus.Closed))
                                    {
                                        requisition.Status = (byte)RequestStatus.Closed; // Closed
                                    }
                                    else if (statusList.Contains((byte)ItemRegisterStatus.Reject) && statusList.Contains((byte)ItemRegisterStatus.Closed))
                                    {
                                        requisition.Status = (byte)RequestStatus.Open; // Partial closed
                                    }

                                    // The requisition is written back in every case, even when no
                                    // branch above changed its status.
                                    result = await _requisitionAppService.UpdateRequisitionAsync(requisition, serviceHeader);
                                }
                            }
                            #endregion
                        }
                    }

                    //Bulk save journals and ledgers if any journals accumulated
                    if (journals.Any())
                        _journalEntryPostingService.BulkSave(serviceHeader, cb => result = cb.RowCount > 0, journals);
                    #endregion
                }
            }

            // The value reflects the last step that ran: the bulk save, the last requisition or
            // stock update, or the item save when nothing was tracked.
            return result;
        }
        #endregion

    }
}
