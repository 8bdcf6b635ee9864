/*
 * Records goods received notes (GRNs) against suppliers and purchase orders, and carries them
 * through approval into accounting, stock, assets and purchase-order progress. Plain create,
 * update and query methods each open their own database context scope, read-only for lookups, and
 * map between entities and DTOs. Authorization is the central path: the workflow is marked matched
 * first, then the note's status is saved and journals are staged, and only after a successful save
 * are the item lines, purchase-order lines, inventory or asset records and item register costs
 * updated through other app services. Edits and item removal are refused while a GRN workflow is
 * in progress.
 */
namespace Application.MainBoundedContext.ControlModule.Services
{
    using Application.MainBoundedContext.AdministrationModule.Services;
    using Application.MainBoundedContext.ControlModule.Services;
    using Application.MainBoundedContext.DTO;
    using Application.MainBoundedContext.DTO.AdministrationModule;
    using Application.MainBoundedContext.DTO.ControlModule;
    using Application.MainBoundedContext.DTO.Extensions;
    using Application.MainBoundedContext.Services;
    using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
    using Domain.MainBoundedContext.ControlModule.Aggregates.GoodsReceivedNoteAgg;
    using Domain.MainBoundedContext.ControlModule.Aggregates.GoodsReceivedNoteItemAgg;
    using Domain.Seedwork;
    using Infrastructure.Crosscutting.Framework.Utils;
    using Valrezo.EntityFramework.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// Defines the <see cref="GoodsReceivedNoteAppService" />
    /// </summary>
    public class GoodsReceivedNoteAppService : IGoodsReceivedNoteAppService
    {
        /// <summary>
        /// Defines the _dbContextScopeFactory
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;

        /// <summary>
        /// Defines the _goodsReceivedNoteRepository
        /// </summary>
        private readonly IRepository<GoodsReceivedNote> _goodsReceivedNoteRepository;

        /// <summary>
        /// Defines the _goodsReceivedNoteItemRepository
        /// </summary>
        private readonly IRepository<GoodsReceivedNoteItem> _goodsReceivedNoteItemRepository;

        /// <summary>
        /// Defines the _inventoryAppService
        /// </summary>
        private readonly IInventoryAppService _inventoryAppService;

        /// <summary>
        /// Defines the _assetAppService
        /// </summary>
        private readonly IAssetAppService _assetAppService;

        /// <summary>
        /// Defines the _itemRegisterAppService
        /// </summary>
        private readonly IItemRegisterAppService _itemRegisterAppService;

        /// <summary>
        /// Defines the _workflowAppService
        /// </summary>
        private readonly IWorkflowAppService _workflowAppService;

        /// <summary>
        /// Defines the _purchaseOrderAppService
        /// </summary>
        private readonly PurchaseOrderAppService _purchaseOrderAppService;

        /// <summary>
        /// Defines the _inventoryMovementHistoryAppService
        /// </summary>
        private readonly IInventoryMovementHistoryAppService _inventoryMovementHistoryAppService;

        /// <summary>
        /// Defines the _postingPeriodAppService
        /// </summary>
        private readonly IPostingPeriodAppService _postingPeriodAppService;

        /// <summary>
        /// Defines the _journalEntryPostingService
        /// </summary>
        private readonly IJournalEntryPostingService _journalEntryPostingService;

        /// <summary>
        /// Initializes a new instance of the <see cref="GoodsReceivedNoteAppService"/> class.
        /// </summary>
        /// <param name="dbContextScopeFactory">The dbContextScopeFactory<see cref="IDbContextScopeFactory"/></param>
        /// <param name="goodsReceivedNoteRepository">The goodsReceivedNoteRepository<see cref="IRepository{GoodsReceivedNote}"/></param>
        /// <param name="goodsReceivedNoteItemRepository">The goodsReceivedNoteItemRepository<see cref="IRepository{GoodsReceivedNoteItem}"/></param>
        /// <param name="inventoryAppService">The inventoryAppService<see cref="IInventoryAppService"/></param>
        /// <param name="assetAppService">The assetAppService<see cref="IAssetAppService"/></param>
        /// <param name="itemRegisterAppService">The itemRegisterAppService<see cref="IItemRegisterAppService"/></param>
        /// <param name="workflowAppService">The workflowAppService<see cref="IWorkflowAppService"/></param>
        /// <param name="purchaseOrderAppService">The purchaseOrderAppService<see cref="PurchaseOrderAppService"/></param>
        /// <param name="inventoryMovementHistoryAppService">The inventoryMovementHistoryAppService<see cref="IInventoryMovementHistoryAppService"/></param>
        /// <param name="postingPeriodAppService">The postingPeriodAppService<see cref="IPostingPeriodAppService"/></param>
        /// <param name="journalEntryPostingService">The journalEntryPostingService<see cref="IJournalEntryPostingService"/></param>
        public GoodsReceivedNoteAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<GoodsReceivedNote> goodsReceivedNoteRepository,
            IRepository<GoodsReceivedNoteItem> goodsReceivedNoteItemRepository, IInventoryAppService inventoryAppService, IAssetAppService assetAppService,
            IItemRegisterAppService itemRegisterAppService, IWorkflowAppService workflowAppService, PurchaseOrderAppService purchaseOrderAppService,
            IInventoryMovementHistoryAppService inventoryMovementHistoryAppService, IPostingPeriodAppService postingPeriodAppService,
            IJournalEntryPostingService journalEntryPostingService)
        {
            // Each dependency is checked before any is stored, so a half-built service is never
            // returned; the exception names the first null found in this check order, which puts
            // itemRegisterAppService before assetAppService although the parameters list them the
            // other way round.
            if (dbContextScopeFactory == null)
            {
                throw new ArgumentNullException("dbContextScopeFactory");
            }

            if (goodsReceivedNoteRepository == null)
            {
                throw new ArgumentNullException("goodsReceivedNoteRepository");
            }

            if (goodsReceivedNoteItemRepository == null)
            {
                throw new ArgumentNullException("goodsReceivedNoteItemRepository");
            }

            if (inventoryAppService == null)
            {
                throw new ArgumentNullException("inventoryAppService");
            }

            if (itemRegisterAppService == null)
            {
                throw new ArgumentNullException("itemRegisterAppService");
            }

            if (assetAppService == null)
            {
                throw new ArgumentNullException("assetAppService");
            }

            if (workflowAppService == null)
            {
                throw new ArgumentNullException("workflowAppService");
            }

            if (purchaseOrderAppService == null)
            {
                throw new ArgumentNullException("purchaseOrderAppService");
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

            // All collaborators are kept for the life of the service, and every public method
            // relies on them being non-null after the checks above.
            this._dbContextScopeFactory = dbContextScopeFactory;
            this._goodsReceivedNoteRepository = goodsReceivedNoteRepository;
            this._goodsReceivedNoteItemRepository = goodsReceivedNoteItemRepository;
            this._inventoryAppService = inventoryAppService;
            this._assetAppService = assetAppService;
            this._itemRegisterAppService = itemRegisterAppService;
            this._workflowAppService = workflowAppService;
            this._purchaseOrderAppService = purchaseOrderAppService;
            this._inventoryMovementHistoryAppService = inventoryMovementHistoryAppService;
            this._postingPeriodAppService = postingPeriodAppService;
            this._journalEntryPostingService = journalEntryPostingService;
        }

        /// <summary>
        /// The AddNewGoodsReceivedNoteAsync
        /// </summary>
        /// <param name="goodsReceivedNoteDTO">The goodsReceivedNoteDTO<see cref="GoodsReceivedNoteDTO"/></param>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader"/></param>
        /// <returns>The <see cref="Task{GoodsReceivedNoteDTO}"/></returns>
        public async Task<GoodsReceivedNoteDTO> AddNewGoodsReceivedNoteAsync(GoodsReceivedNoteDTO goodsReceivedNoteDTO, ServiceHeader serviceHeader)
        {
            // The DTO is projected onto a binding model and validated before any database work, so
            // invalid input fails fast with every validation message joined by new lines in one
            // InvalidOperationException.
            GoodsReceivedNoteBindingModel validator = goodsReceivedNoteDTO.ProjectedAs<GoodsReceivedNoteBindingModel>();
            validator.ValidateAll();
            if (validator.HasErrors)
            {
                throw new InvalidOperationException(String.Join(Environment.NewLine, validator.ErrorMessages));
            }

            // A writable scope is opened here; the entity added below and the reference number
            // query share it, and nothing is stored until SaveChangesAsync at the end of the
            // block.
            using (var dbContextScope = this._dbContextScopeFactory.Create())
            {
                // The entity is built through the factory from the DTO's fields only; the
                // reference number is not among the factory arguments and is assigned separately
                // below.
                GoodsReceivedNote goodsReceivedNote = GoodsReceivedNoteFactory.CreateGoodsReceivedNote(goodsReceivedNoteDTO.SupplierId,
                    goodsReceivedNoteDTO.BranchId, goodsReceivedNoteDTO.LocationId, goodsReceivedNoteDTO.RecordStatus, goodsReceivedNoteDTO.Status,
                    goodsReceivedNoteDTO.Remarks, goodsReceivedNoteDTO.IsPaid, goodsReceivedNoteDTO.DocumentNumber, goodsReceivedNoteDTO.FileName,
                    goodsReceivedNoteDTO.FileTitle, goodsReceivedNoteDTO.FileDescription, goodsReceivedNoteDTO.FileMIMEType);

                // The next reference number is one more than the highest stored, read straight
                // from the table whose name is the configured prefix plus the repository's
                // pluralized name; ISNULL turns an empty table into 0, so the first note gets 1
                // and a table whose highest number is 41 yields 42.
                goodsReceivedNote.ReferenceNumber = this._goodsReceivedNoteRepository
                    .DatabaseSqlQuery<int>(String.Format("SELECT ISNULL(MAX(ReferenceNumber),0) + 1 AS Expr1 FROM {0}{1}", DefaultSettings.Instance.TablePrefix, this._goodsReceivedNoteRepository.Pluralize()), serviceHeader).FirstOrDefault();

                // Adding only stages the entity in the scope; it is written by the
                // SaveChangesAsync call that follows.
                this._goodsReceivedNoteRepository.Add(goodsReceivedNote, serviceHeader);

                // The caller gets the saved entity projected back to a DTO, including the
                // generated reference number, or null when the save reports no affected rows.
                return (await dbContextScope.SaveChangesAsync(serviceHeader)) > 0 ? goodsReceivedNote.ProjectedAs<GoodsReceivedNoteDTO>() : null;
            }
        }

        /// <summary>
        /// The FindGoodsReceivedNoteAsync
        /// </summary>
        /// <param name="goodsReceivedNoteId">The goodsReceivedNoteId<see cref="Guid"/></param>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader"/></param>
        /// <returns>The <see cref="Task{GoodsReceivedNoteDTO}"/></returns>
        public async Task<GoodsReceivedNoteDTO> FindGoodsReceivedNoteAsync(Guid goodsReceivedNoteId, ServiceHeader serviceHeader)
        {
            // A read-only scope is enough because the entity is only read and projected to a DTO;
            // the awaited result is returned before the scope is disposed.
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                return await this._goodsReceivedNoteRepository.GetAsync<GoodsReceivedNoteDTO>(goodsReceivedNoteId, serviceHeader);
            }
        }

        /// <summary>
        /// The FindGoodsReceivedNote
        /// </summary>
        /// <param name="goodsReceivedNoteId">The goodsReceivedNoteId<see cref="Guid"/></param>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader"/></param>
        /// <returns>The <see cref="GoodsReceivedNoteDTO"/></returns>
        public GoodsReceivedNoteDTO FindGoodsReceivedNote(Guid goodsReceivedNoteId, ServiceHeader serviceHeader)
        {
            // Synchronous twin of FindGoodsReceivedNoteAsync with the same read-only scope and
            // projection, for callers that cannot await.
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                return this._goodsReceivedNoteRepository.Get<GoodsReceivedNoteDTO>(goodsReceivedNoteId, serviceHeader);
            }
        }

        /// <summary>
        /// The FindGoodsReceivedNotesAsync
        /// </summary>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader"/></param>
        /// <returns>The <see cref="Task{List{GoodsReceivedNoteDTO}}"/></returns>
        public async Task<List<GoodsReceivedNoteDTO>> FindGoodsReceivedNotesAsync(ServiceHeader serviceHeader)
        {
            // Loads and projects every goods received note with no filter or paging, so the result
            // grows with the whole table.
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                return await this._goodsReceivedNoteRepository.GetAllAsync<GoodsReceivedNoteDTO>(serviceHeader);
            }
        }

        /// <summary>
        /// The FindGoodsReceivedNotesAsync
        /// </summary>
        /// <param name="pageIndex">The pageIndex<see cref="int"/></param>
        /// <param name="pageSize">The pageSize<see cref="int"/></param>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader"/></param>
        /// <returns>The <see cref="Task{PageCollectionInfo{GoodsReceivedNoteDTO}}"/></returns>
        public async Task<PageCollectionInfo<GoodsReceivedNoteDTO>> FindGoodsReceivedNotesAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                // The default specification is paged and ordered by SequentialId; the boolean
                // passed with the sort list is the repository's ordering flag, shared by all the
                // paged queries in this service.
                var specification = GoodsReceivedNoteSpecifications.DefaultSpec();
                var sortExpression = new List<string> { "SequentialId" };
                return await this._goodsReceivedNoteRepository.AllMatchingPagedAsync<GoodsReceivedNoteDTO>(specification, pageIndex, pageSize, sortExpression, true, serviceHeader);
            }
        }

        /// <summary>
        /// The FindGoodsReceivedNotesAsync
        /// </summary>
        /// <param name="text">The text<see cref="string"/></param>
        /// <param name="pageIndex">The pageIndex<see cref="int"/></param>
        /// <param name="pageSize">The pageSize<see cref="int"/></param>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader"/></param>
        /// <returns>The <see cref="Task{PageCollectionInfo{GoodsReceivedNoteDTO}}"/></returns>
        public async Task<PageCollectionInfo<GoodsReceivedNoteDTO>> FindGoodsReceivedNotesAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                // Blank, empty or null search text falls back to the default specification, so the
                // paged list stays usable without a filter; any other text switches to the
                // full-text specification.
                var specification = string.IsNullOrWhiteSpace(text) ? GoodsReceivedNoteSpecifications.DefaultSpec() : GoodsReceivedNoteSpecifications.GoodsReceivedNoteFullText(text);
                var sortExpression = new List<string> { "SequentialId" };
                return await this._goodsReceivedNoteRepository.AllMatchingPagedAsync<GoodsReceivedNoteDTO>(specification, pageIndex, pageSize, sortExpression, true, serviceHeader);
            }
        }

        /// <summary>
        /// The FindGoodsReceivedNotesByRecordStatusAsync
        /// </summary>
        /// <param name="recordStatus">The recordStatus<see cref="int"/></param>
        /// <param name="startDate">The startDate<see cref="DateTime"/></param>
        /// <param name="endDate">The endDate<see cref="DateTime"/></param>
        /// <param name="text">The text<see cref="string"/></param>
        /// <param name="pageIndex">The pageIndex<see cref="int"/></param>
        /// <param name="pageSize">The pageSize<see cref="int"/></param>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader"/></param>
        /// <returns>The <see cref="Task{PageCollectionInfo{GoodsReceivedNoteDTO}}"/></returns>
        public async Task<PageCollectionInfo<GoodsReceivedNoteDTO>> FindGoodsReceivedNotesByRecordStatusAsync(int recordStatus, DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                // Record status, the date range and the search text are all combined in one
                // specification, and results use the same SequentialId ordering as the other paged
                // lookups.
                var specification = GoodsReceivedNoteSpecifications.GoodsReceivedNoteByRecordStatusWithDateRange(recordStatus, text, startDate, endDate);
                var sortExpression = new List<string> { "SequentialId" };
                return await this._goodsReceivedNoteRepository.AllMatchingPagedAsync<GoodsReceivedNoteDTO>(specification, pageIndex, pageSize, sortExpression, true, serviceHeader);
            }
        }

        /// <summary>
        /// The FindGoodsReceivedNotesBySupplierIdAndStatusesAsync
        /// </summary>
        /// <param name="supplierId">The supplierId<see cref="Guid"/></param>
        /// <param name="recordStatus">The recordStatus<see cref="int"/></param>
        /// <param name="status">The status<see cref="int"/></param>
        /// <param name="text">The text<see cref="string"/></param>
        /// <param name="pageIndex">The pageIndex<see cref="int"/></param>
        /// <param name="pageSize">The pageSize<see cref="int"/></param>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader"/></param>
        /// <returns>The <see cref="Task{PageCollectionInfo{GoodsReceivedNoteDTO}}"/></returns>
        public async Task<PageCollectionInfo<GoodsReceivedNoteDTO>> FindGoodsReceivedNotesBySupplierIdAndStatusesAsync(Guid supplierId, int recordStatus, int status, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                // Narrows notes to one supplier with a given record status and status plus text,
                // which lets callers list a supplier's notes at a particular stage.
                var specification = GoodsReceivedNoteSpecifications.GoodsReceivedNoteBySupplierIdWithTextAndStatuses(supplierId, recordStatus, status, text);
                var sortExpression = new List<string> { "SequentialId" };
                return await this._goodsReceivedNoteRepository.AllMatchingPagedAsync<GoodsReceivedNoteDTO>(specification, pageIndex, pageSize, sortExpression, true, serviceHeader);
            }
        }

        /// <summary>
        /// The UpdateGoodsReceivedNoteAsync
        /// </summary>
        /// <param name="goodsReceivedNoteDTO">The goodsReceivedNoteDTO<see cref="GoodsReceivedNoteDTO"/></param>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader"/></param>
        /// <returns>The <see cref="Task{bool}"/></returns>
        public async Task<bool> UpdateGoodsReceivedNoteAsync(GoodsReceivedNoteDTO goodsReceivedNoteDTO, ServiceHeader serviceHeader)
        {
            // Updates go through the same binding-model validation as creation, so a DTO rejected
            // on add is rejected here too.
            GoodsReceivedNoteBindingModel validator = goodsReceivedNoteDTO.ProjectedAs<GoodsReceivedNoteBindingModel>();
            validator.ValidateAll();
            if (validator.HasErrors)
            {
                throw new InvalidOperationException(String.Join(Environment.NewLine, validator.ErrorMessages));
            }

            // A note with an active GRN workflow cannot be edited; the check runs before the scope
            // is opened, so nothing is loaded or changed when it throws.
            if (this._workflowAppService.IsWorkflowInProgress(goodsReceivedNoteDTO.Id,
                (int)WorkflowTypes.GoodsReceivedNotes, serviceHeader))
            {
                throw new InvalidOperationException($"Workflow is in progress for this GRN Ref# {goodsReceivedNoteDTO.ReferenceNumber}");
            }

            using (var dbContextScope = this._dbContextScopeFactory.Create())
            {
                // The stored entity is loaded inside the writable scope so Merge can apply the new
                // values to a tracked instance.
                var entity = await this._goodsReceivedNoteRepository.GetAsync(goodsReceivedNoteDTO.Id, serviceHeader);

                // When no entity matches the Id, nothing is staged and the method's result is
                // whatever SaveChangesAsync reports for an unchanged scope.
                if (entity != null)
                {
                    var newEntity = GoodsReceivedNoteFactory.CreateGoodsReceivedNote(goodsReceivedNoteDTO.SupplierId,
                    goodsReceivedNoteDTO.BranchId, goodsReceivedNoteDTO.LocationId, goodsReceivedNoteDTO.RecordStatus, goodsReceivedNoteDTO.Status,
                    goodsReceivedNoteDTO.Remarks, goodsReceivedNoteDTO.IsPaid, goodsReceivedNoteDTO.DocumentNumber, goodsReceivedNoteDTO.FileName,
                    goodsReceivedNoteDTO.FileTitle, goodsReceivedNoteDTO.FileDescription, goodsReceivedNoteDTO.FileMIMEType);

                    // The reference number is copied from the stored note onto the freshly built
                    // entity, so an edit can never change or clear the number assigned at
                    // creation.
                    newEntity.ReferenceNumber = entity.ReferenceNumber;
                    this._goodsReceivedNoteRepository.Merge(entity, newEntity, serviceHeader);
                }

                // True only when the save reports at least one affected row.
                return (await dbContextScope.SaveChangesAsync(serviceHeader)) > 0;
            }
        }

        /// <summary>
        /// The AuthorizeGoodsReceivedNoteAsync
        /// </summary>
        /// <param name="goodsReceivedNoteId">The goodsReceivedNoteId<see cref="Guid"/></param>
        /// <param name="approvalOption">The approvalOption<see cref="int"/></param>
        /// <param name="moduleNavigationItemCode">The moduleNavigationItemCode<see cref="int"/></param>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader"/></param>
        /// <returns>The <see cref="Task{bool}"/></returns>
        public async Task<bool> AuthorizeGoodsReceivedNoteAsync(Guid goodsReceivedNoteId, int approvalOption, int moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            // The result stays false unless the workflow is matched, the note is pending approval,
            // it has items and the status save affects rows; every early exit returns it
            // unchanged.
            var result = false;
            // Filled inside the scope and reused after it is disposed, when the item and
            // purchase-order updates run.
            List<GoodsReceivedNoteItemDTO> goodsReceivedNoteItems = new List<GoodsReceivedNoteItemDTO>();

            // Journals are collected here and bulk saved at the very end, only once the note's new
            // status has been saved.
            List<Journal> journals = new List<Journal>();

            // The workflow must be marked matched for this note before anything else happens; when
            // that call returns false the method skips everything and returns false.
            if (this._workflowAppService.MarkWorkflowMatched(goodsReceivedNoteId,
                (int)WorkflowTypes.GoodsReceivedNotes, serviceHeader))
            {
                using (var dbContextScope = this._dbContextScopeFactory.Create())
                {
                    var entity = await this._goodsReceivedNoteRepository.GetAsync(goodsReceivedNoteId, serviceHeader);

                    // Only a note still pending approval can be authorized or rejected, so a
                    // missing note or one already decided leaves everything untouched.
                    if (entity == null || entity.RecordStatus != (byte)WorkflowRecordStatus.PendingApproval)
                    {
                        return result;
                    }

                    // The projected DTO supplies the supplier type's account, branch, padded
                    // reference number, document number and file title used for the journals.
                    var goodsReceivedNoteDTO = entity.ProjectedAs<GoodsReceivedNoteDTO>();

                    // Items are read through the service's own lookup, which opens a nested
                    // read-only scope inside the writable one.
                    goodsReceivedNoteItems = await this.FindGoodsReceivedNoteItemsByGoodsReceivedNoteIdAsync(entity.Id, serviceHeader);

                    // A note with no items is neither authorized nor rejected, and its status
                    // stays pending approval.
                    if (goodsReceivedNoteItems == null || !goodsReceivedNoteItems.Any())
                    {
                        return result;
                    }

                    // Only the Authorized and Rejected values change the note; any other
                    // approvalOption leaves the entity as it was, though SaveChangesAsync still
                    // runs below.
                    switch ((WorkflowRecordStatus)approvalOption)
                    {
                        case WorkflowRecordStatus.Authorized:

                            // Journals are built only when the supplier type has a
                            // goods-received-not-invoiced account that is set and is not
                            // Guid.Empty; without one the note is still authorized, just with no
                            // journals.
                            if (goodsReceivedNoteDTO.SupplierSupplierTypeGoodsReceivedNotInvoicedChartOfAccountId != null)
                            {
                                if (goodsReceivedNoteDTO.SupplierSupplierTypeGoodsReceivedNotInvoicedChartOfAccountId != null && goodsReceivedNoteDTO.SupplierSupplierTypeGoodsReceivedNotInvoicedChartOfAccountId != Guid.Empty)
                                {
                                    // Without a current posting period no journals are created,
                                    // yet authorization continues.
                                    var currentPostingPeriodDTO = this._postingPeriodAppService.FindCurrentPostingPeriod(serviceHeader);

                                    if (currentPostingPeriodDTO != null)
                                    {
                                        // The counter numbers only items that get a journal, while
                                        // the remarks show the total item count after the slash.
                                        var counter = 0;
                                        var remarks = "";

                                        foreach (var goodsReceivedNoteItemDTO in goodsReceivedNoteItems)
                                        {
                                            // Items whose inventory category account is Guid.Empty
                                            // get no journal and do not advance the counter.
                                            if (goodsReceivedNoteItemDTO.ItemRegisterInventoryCategoryChartOfAccountId != Guid.Empty)
                                            {
                                                counter++;

                                                // For example, with a padded reference number of
                                                // 00042, note remarks Delivery and document number
                                                // INV-7, the second of three journaled items gets
                                                // 00042:Delivery->INV-7 (2/3).
                                                remarks = $"{goodsReceivedNoteDTO.PaddedReferenceNumber}:{entity.Remarks}->{goodsReceivedNoteDTO.DocumentNumber} ({counter}/{goodsReceivedNoteItems.Count})";

                                                // One journal per item carries that item's
                                                // TotalCost, linked to the current posting period
                                                // and the note's branch, with the note's file title
                                                // and the item's register description.
                                                var newJournal = JournalFactory.CreateJournal(null,
                                                   currentPostingPeriodDTO.Id, goodsReceivedNoteDTO.BranchId, null,
                                                    goodsReceivedNoteItemDTO.TotalCost, goodsReceivedNoteDTO.FileTitle,
                                                    goodsReceivedNoteItemDTO.ItemRegisterDescription, remarks,
                                                    moduleNavigationItemCode, 100, null, serviceHeader, 0, false, false, 404);

                                                // The double entry pairs the supplier type's
                                                // goods-received-not-invoiced account with the
                                                // item's inventory category account, in that order
                                                // of arguments.
                                                this._journalEntryPostingService.PerformDoubleEntry(
                                                    newJournal, (Guid)goodsReceivedNoteDTO.SupplierSupplierTypeGoodsReceivedNotInvoicedChartOfAccountId,
                                                    goodsReceivedNoteItemDTO.ItemRegisterInventoryCategoryChartOfAccountId);

                                                // The journal is only held in memory here; it is
                                                // written by BulkSave after the note's status save
                                                // succeeds.
                                                journals.Add(newJournal);
                                            }
                                        }
                                    }
                                }
                            }

                            // Authorization stamps the local time and moves the note to
                            // FRAuthorisedReceived whether or not any journals were built.
                            entity.RecordStatus = (byte)WorkflowRecordStatus.Authorized;
                            entity.AuthorizedDate = DateTime.Now;
                            entity.Status = (byte)GRNStatus.FRAuthorisedReceived;
                            break;

                        case WorkflowRecordStatus.Rejected:

                            // Rejection also stamps the local time but sets the status back to
                            // Received, and no journals, stock or purchase-order changes follow.
                            entity.RecordStatus = (byte)WorkflowRecordStatus.Rejected;
                            entity.AuthorizedDate = DateTime.Now;
                            entity.Status = (byte)GRNStatus.Received;
                            break;
                    }

                    // One save writes the status change; its row count decides the result and
                    // whether the follow-up work below runs.
                    int savedCount = await dbContextScope.SaveChangesAsync(serviceHeader);
                    result = savedCount > 0;
                }

                // The follow-up updates run after the writable scope has been disposed, each
                // through a method that opens its own scope, so a failure part-way leaves earlier
                // updates in place.
                if (result && approvalOption == ((int)WorkflowRecordStatus.Authorized))
                {
                    var newGoodsReceivedNoteItems = new List<GoodsReceivedNoteItemDTO>();
                    var purchaseOrderIds = new List<Guid>();
                    var skipList = new List<Guid>();

                    // Items loaded before the save are reused, so each is updated from the DTO
                    // copy read earlier.
                    foreach (var goodsReceivedNoteItem in goodsReceivedNoteItems)
                    {
                        // Items whose purchase-order line is not found are left out of the new
                        // list and so get no stock, asset or cost processing.
                        var purchaseOrderItem = await this._purchaseOrderAppService.FindPurchaseOrderItemAsync(goodsReceivedNoteItem.PurchaseOrderItemId, serviceHeader);

                        if (purchaseOrderItem != null)
                        {
                            // The received quantity is compared with the ordered Quantity of the
                            // purchase-order line: ordered 10 and received 10 marks it FRSupplied,
                            // while received 4 marks it FRPartiallySupplied.
                            if (purchaseOrderItem.Quantity == goodsReceivedNoteItem.Quantity)
                            {
                                goodsReceivedNoteItem.Status = (byte)GRNStatus.FRAuthorisedReceived;
                                purchaseOrderItem.Status = (byte)POStatus.FRSupplied;
                            }
                            else
                            {
                                // In both branches the GRN item gets the same FRAuthorisedReceived
                                // status; only the purchase-order line status differs.
                                goodsReceivedNoteItem.Status = (byte)GRNStatus.FRAuthorisedReceived;
                                purchaseOrderItem.Status = (byte)POStatus.FRPartiallySupplied;
                            }

                            // The running supplied total grows by this delivery, so ordered 10
                            // with 6 already supplied and 4 received now gives 10.
                            purchaseOrderItem.QuantitySupplied += goodsReceivedNoteItem.Quantity;

                            // Order ids may repeat when several items share one order; duplicates
                            // are screened out by the skip list below.
                            purchaseOrderIds.Add(purchaseOrderItem.PurchaseOrderId);

                            newGoodsReceivedNoteItems.Add(goodsReceivedNoteItem);

                            // The GRN item and then its purchase-order line are each saved in a
                            // separate call and scope, once per item.
                            await this.UpdateGoodsReceivedNoteItemAsync(goodsReceivedNoteItem, serviceHeader);

                            await this._purchaseOrderAppService.UpdatePurchaseOrderItemAsync(purchaseOrderItem, serviceHeader);
                        }
                    }

                    // Only items matched to a purchase-order line are turned into assets or
                    // inventory and have their register cost refreshed; the boolean this returns
                    // is not used here.
                    await this.ProcessAuthorizedGoodsReceivedNoteItems(goodsReceivedNoteId, newGoodsReceivedNoteItems, serviceHeader);

                    foreach (var purchaseOrderId in purchaseOrderIds)
                    {
                        // The skip list ensures each purchase order is checked once even when
                        // several received items belong to it.
                        if (!skipList.Contains(purchaseOrderId))
                        {
                            skipList.Add(purchaseOrderId);

                            // An order with no lines still pending supply is treated as fully
                            // supplied.
                            var unProcessedPurchaseOrderItems = await this._purchaseOrderAppService.FindPurchaseOrderItemsByPurchaseOrderIdAndStatusAsync(purchaseOrderId, (int)POItemStatus.PendingSupply, serviceHeader);

                            if (unProcessedPurchaseOrderItems == null || !unProcessedPurchaseOrderItems.Any())
                            {
                                //this means no more to supply so ammend the master
                                var purchaseOrderDTO = await this._purchaseOrderAppService.FindPurchaseOrderAsync(purchaseOrderId, serviceHeader);
                                // Only the order's status is changed on the loaded DTO before it
                                // is written back through the purchase-order service.
                                purchaseOrderDTO.Status = (byte)POStatus.Supplied;

                                await this._purchaseOrderAppService.UpdatePurchaseOrderAsync(purchaseOrderDTO, serviceHeader);
                            }
                        }
                    }

                    // Journals are written in one bulk operation and only when at least one was
                    // built, which needs a supplier account, a posting period and an item with an
                    // inventory category account.
                    if (journals.Any())
                    {
                        this._journalEntryPostingService.BulkSave(serviceHeader, (BulkCopyWrapper cb) =>
                        {
                        }, journals);
                    }
                }
            }

            // False also covers a workflow that could not be matched, a note that was not pending
            // or had no items, and a save that reported no rows.
            return result;
        }

        /// <summary>
        /// The InitiateWorkflowAsync
        /// </summary>
        /// <param name="recordId">The recordId<see cref="Guid"/></param>
        /// <param name="employeeId">The employeeId<see cref="Guid"/></param>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader"/></param>
        /// <returns>The <see cref="Task{bool}"/></returns>
        public async Task<bool> InitiateWorkflowAsync(Guid recordId, Guid employeeId, ServiceHeader serviceHeader)
        {
            // The note is read through the service's own lookup, so it is checked in a read-only
            // scope before a workflow is created.
            var goodsReceivedNote = await this.FindGoodsReceivedNoteAsync(recordId, serviceHeader);
            if (goodsReceivedNote != null)
            {
                // The workflow is tied to the note's Id, branch and reference number, and typed as
                // a GRN workflow so the in-progress and matching checks elsewhere find it.
                var dto = new WorkflowDTO
                {
                    RecordId = goodsReceivedNote.Id,
                    BranchId = goodsReceivedNote.BranchId,
                    SystemPermissionType = (int)WorkflowTypes.GoodsReceivedNotes,
                    ReferenceNumber = goodsReceivedNote.ReferenceNumber
                };

                // The workflow service's result is passed straight back, with employeeId
                // identifying who starts the workflow.
                return this._workflowAppService.AddNewWorkflow(dto, employeeId, serviceHeader);
            }
            // An unknown record id creates no workflow and returns false.
            return false;
        }

        /// <summary>
        /// The ProcessAuthorizedGoodsReceivedNoteItems
        /// </summary>
        /// <param name="goodsReceivedNoteId">The goodsReceivedNoteId<see cref="Guid"/></param>
        /// <param name="goodsReceivedNoteItems">The goodsReceivedNoteItems<see cref="List{GoodsReceivedNoteItemDTO}"/></param>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader"/></param>
        /// <returns>The <see cref="Task{bool}"/></returns>
        private async Task<bool> ProcessAuthorizedGoodsReceivedNoteItems(Guid goodsReceivedNoteId, List<GoodsReceivedNoteItemDTO> goodsReceivedNoteItems, ServiceHeader serviceHeader)
        {
            // True when at least one asset, inventory or item register update in the loop
            // succeeds; it does not mean every item was processed.
            var result = false;
            foreach (var item in goodsReceivedNoteItems)
            {
                // The register type chooses the handling: assets get one record per unit,
                // inventory gets its stock level raised, and any other type only has its register
                // cost refreshed below.
                switch ((ItemRegisterType)item.ItemRegisterItemType)
                {
                    // The rounding follows Math.Round's default midpoint-to-even rule, so a
                    // quantity of 3 creates three assets, 2.5 creates two, 3.5 creates four and
                    // 0.4 creates none.
                    case ItemRegisterType.Asset:
                        //NB: for assets create a new line
                        for (int i = 1; i <= Convert.ToInt32(Math.Round(item.Quantity, 0)); i++)
                        {
                            // Each asset starts with purchase price and opening book value equal
                            // to the unit cost, zero residual value and a Good status; a missing
                            // useful life on the asset type becomes 0.
                            var newAssetDTO = new AssetDTO
                            {
                                GoodsReceivedNoteItemId = item.Id,
                                ItemRegisterId = item.ItemRegisterId,
                                SupplierId = item.GoodsReceivedNoteSupplierId,
                                BranchId = item.GoodsReceivedNoteBranchId,
                                SerialNumber = item.SerialNumber,
                                Manufacturer = item.Manufacturer,
                                Model = item.Model,
                                TagNumber = $"AST{DateTime.Now.ToString("yyyyMMddHHmmss")}{StrongRandom.Next(100, 999).ToString()}",
                                PurchasePrice = item.UnitCost,
                                OpeningBookValue = item.UnitCost,
                                UsefulLife = item.ItemRegisterAssetTypeUsefulLife.GetValueOrDefault(0),
                                ResidualValue = 0,
                                LocationId = item.GoodsReceivedNoteLocationId,
                                Status = (byte)AssetStatus.Good
                            };

                            // When several units share a line with no serial number, each asset is
                            // given its own 32-character uppercase hex serial from a new GUID; a
                            // single unit with no serial keeps a null serial.
                            if (item.SerialNumber == null && item.Quantity > 1)
                            {
                                newAssetDTO.SerialNumber = Guid.NewGuid().ToString("N").ToUpper();
                            }

                            // The item's navigation code is passed on to the asset service, and
                            // one successful creation is enough to set the result.
                            var newAsset = await this._assetAppService.AddNewAssetAsync(newAssetDTO, item.NavigationItemCode, serviceHeader);
                            if (newAsset != null)
                            {
                                result = true;
                            }
                        }
                        break;

                    case ItemRegisterType.Inventory:

                        // An existing stock record for the register item is looked up first, so
                        // receipts add to it rather than create another record.
                        var inventoryDTO = await this._inventoryAppService.FindInventoryItemAsync(item.ItemRegisterId, serviceHeader);
                        // Guid.Empty marks that no stock record was found or created, which
                        // suppresses the movement history entry below.
                        Guid inventoryId = Guid.Empty;

                        decimal finalQuantity = new decimal();

                        // Existing stock is raised by the received quantity, for example 10 on
                        // hand plus 4 received gives 14, which is also the balance recorded in the
                        // history.
                        if (inventoryDTO != null)
                        {
                            inventoryId = inventoryDTO.Id;

                            decimal total = inventoryDTO.Quantity + item.Quantity;
                            inventoryDTO.Quantity = total;
                            finalQuantity = total;

                            if (await this._inventoryAppService.UpdateInventoryAsync(inventoryDTO, serviceHeader))
                            {
                                result = true;
                            }
                        }
                        else
                        {
                            // New stock records start with the received quantity, a unit price of
                            // 0 and a link back to the GRN item.
                            var newInventoryDTO = new InventoryDTO
                            {
                                GoodsReceivedNoteItemId = item.Id,
                                ItemRegisterId = item.ItemRegisterId,
                                SupplierId = item.GoodsReceivedNoteSupplierId,
                                UnitPrice = 0,
                                Model = item.Model,
                                Quantity = item.Quantity
                            };

                            // The balance is taken from the record the inventory service returns,
                            // not from the DTO that was sent.
                            var newInventory = await this._inventoryAppService.AddNewInventoryAsync(newInventoryDTO, serviceHeader);
                            if (newInventory != null)
                            {
                                inventoryId = newInventory.Id;
                                finalQuantity = newInventory.Quantity;
                                result = true;
                            }
                        }

                        // A movement entry is written only when a stock record exists, logging the
                        // received quantity, unit cost, resulting balance and the current user as
                        // source.
                        if (inventoryId != Guid.Empty)
                        {
                            var newInventoryMovementHistoryDTO = new InventoryMovementHistoryDTO
                            {
                                InventoryId = inventoryId,
                                Details = $"Goods Received Note -> Ref # {item.GoodsReceivedNoteReferenceNumber}",
                                Quantity = item.Quantity,
                                UnitCost = item.UnitCost,
                                Balance = finalQuantity,
                                Source = serviceHeader.ApplicationUserName,
                                Destination = null
                            };

                            await this._inventoryMovementHistoryAppService.AddNewInventoryMovementHistoryAsync(newInventoryMovementHistoryDTO, serviceHeader);
                        }

                        break;
                }

                // Every processed item's register gets its estimated unit cost replaced by this
                // receipt's unit cost, whatever its type.
                var itemRegisterDTO = await this._itemRegisterAppService.FindItemRegisterAsync(item.ItemRegisterId, serviceHeader);
                itemRegisterDTO.EstimatedUnitCost = item.UnitCost;
                if (await this._itemRegisterAppService.UpdateItemRegisterAsync(itemRegisterDTO, serviceHeader))
                {
                    result = true;
                }
            }

            // False only if no asset, inventory or register update reported success for any item.
            return result;
        }

        /// <summary>
        /// The FindGoodsReceivedNoteItemAsync
        /// </summary>
        /// <param name="goodsReceivedNoteItemId">The goodsReceivedNoteItemId<see cref="Guid"/></param>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader"/></param>
        /// <returns>The <see cref="Task{GoodsReceivedNoteItemDTO}"/></returns>
        public async Task<GoodsReceivedNoteItemDTO> FindGoodsReceivedNoteItemAsync(Guid goodsReceivedNoteItemId, ServiceHeader serviceHeader)
        {
            // Reads a single item projected to a DTO in a read-only scope.
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                return await this._goodsReceivedNoteItemRepository.GetAsync<GoodsReceivedNoteItemDTO>(goodsReceivedNoteItemId, serviceHeader);
            }
        }

        /// <summary>
        /// The UpdateGoodsReceivedNoteItemAsync
        /// </summary>
        /// <param name="goodsReceivedNoteItemDTO">The goodsReceivedNoteItemDTO<see cref="GoodsReceivedNoteItemDTO"/></param>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader"/></param>
        /// <returns>The <see cref="Task{bool}"/></returns>
        public async Task<bool> UpdateGoodsReceivedNoteItemAsync(GoodsReceivedNoteItemDTO goodsReceivedNoteItemDTO, ServiceHeader serviceHeader)
        {
            // Items are validated through their own binding model before the writable scope opens.
            GoodsReceivedNoteItemBindingModel validator = goodsReceivedNoteItemDTO.ProjectedAs<GoodsReceivedNoteItemBindingModel>();
            validator.ValidateAll();
            if (validator.HasErrors)
            {
                throw new InvalidOperationException(String.Join(Environment.NewLine, validator.ErrorMessages));
            }

            // Each call opens its own writable scope, which is why the authorization path saves
            // items one by one.
            using (var dbContextScope = this._dbContextScopeFactory.Create())
            {
                var entity = await this._goodsReceivedNoteItemRepository.GetAsync(goodsReceivedNoteItemDTO.Id, serviceHeader);

                if (entity != null)
                {
                    // A fresh entity is built from the DTO, including status and paid flag, and
                    // merged onto the stored item; a missing item stages nothing.
                    GoodsReceivedNoteItem newEntity = GoodsReceivedNoteItemFactory.CreateGoodsReceivedNoteItem(goodsReceivedNoteItemDTO.GoodsReceivedNoteId, goodsReceivedNoteItemDTO.ItemRegisterId, goodsReceivedNoteItemDTO.PurchaseOrderItemId, goodsReceivedNoteItemDTO.Quantity, goodsReceivedNoteItemDTO.UnitCost, goodsReceivedNoteItemDTO.TotalCost, goodsReceivedNoteItemDTO.Manufacturer, goodsReceivedNoteItemDTO.Model, goodsReceivedNoteItemDTO.SerialNumber, goodsReceivedNoteItemDTO.Status, goodsReceivedNoteItemDTO.IsPaid);

                    this._goodsReceivedNoteItemRepository.Merge(entity, newEntity, serviceHeader);
                }

                // True only when the save reports affected rows.
                return (await dbContextScope.SaveChangesAsync(serviceHeader)) > 0;
            }
        }

        /// <summary>
        /// The FindGoodsReceivedNoteItemsAsync
        /// </summary>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader"/></param>
        /// <returns>The <see cref="Task{List{GoodsReceivedNoteItemDTO}}"/></returns>
        public async Task<List<GoodsReceivedNoteItemDTO>> FindGoodsReceivedNoteItemsAsync(ServiceHeader serviceHeader)
        {
            // Loads every item matching the default specification, with no paging.
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var specification = GoodsReceivedNoteItemSpecifications.DefaultSpec();
                return await this._goodsReceivedNoteItemRepository.AllMatchingAsync<GoodsReceivedNoteItemDTO>(specification, serviceHeader);
            }
        }

        /// <summary>
        /// The FindGoodsReceivedNoteItemsByGoodsReceivedNoteIdAsync
        /// </summary>
        /// <param name="goodsReceivedNoteId">The goodsReceivedNoteId<see cref="Guid"/></param>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader"/></param>
        /// <returns>The <see cref="Task{List{GoodsReceivedNoteItemDTO}}"/></returns>
        public async Task<List<GoodsReceivedNoteItemDTO>> FindGoodsReceivedNoteItemsByGoodsReceivedNoteIdAsync(Guid goodsReceivedNoteId, ServiceHeader serviceHeader)
        {
            // Used by authorization to gather a note's items; it opens a read-only scope even when
            // called inside a writable one.
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var specification = GoodsReceivedNoteItemSpecifications.GoodsReceivedNoteItemWithGoodsReceivedNoteId(goodsReceivedNoteId);
                return await this._goodsReceivedNoteItemRepository.AllMatchingAsync<GoodsReceivedNoteItemDTO>(specification, serviceHeader);
            }
        }

        /// <summary>
        /// The FindGoodsReceivedNoteItemsByGoodsReceivedNoteIdAndStatusAsync
        /// </summary>
        /// <param name="goodsReceivedNoteId">The goodsReceivedNoteId<see cref="Guid"/></param>
        /// <param name="status">The status<see cref="int"/></param>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader"/></param>
        /// <returns>The <see cref="Task{List{GoodsReceivedNoteItemDTO}}"/></returns>
        public async Task<List<GoodsReceivedNoteItemDTO>> FindGoodsReceivedNoteItemsByGoodsReceivedNoteIdAndStatusAsync(Guid goodsReceivedNoteId, int status, ServiceHeader serviceHeader)
        {
            // Filters a note's items by one status value, such as the status set on received items
            // during authorization.
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var specification = GoodsReceivedNoteItemSpecifications.GoodsReceivedNoteItemByGoodsReceivedNoteIdAndStatus(goodsReceivedNoteId, status);
                return await this._goodsReceivedNoteItemRepository.AllMatchingAsync<GoodsReceivedNoteItemDTO>(specification, serviceHeader);
            }
        }

        /// <summary>
        /// The FindGoodsReceivedNoteItemsByPurchaseOrderItemIdAsync
        /// </summary>
        /// <param name="purchaseOrderItemId">The purchaseOrderItemId<see cref="Guid"/></param>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader"/></param>
        /// <returns>The <see cref="Task{List{GoodsReceivedNoteItemDTO}}"/></returns>
        public async Task<List<GoodsReceivedNoteItemDTO>> FindGoodsReceivedNoteItemsByPurchaseOrderItemIdAsync(Guid purchaseOrderItemId, ServiceHeader serviceHeader)
        {
            // Finds every GRN item raised against one purchase-order line, across all notes.
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var specification = GoodsReceivedNoteItemSpecifications.GoodsReceivedNoteItemWithPurchaseOrderItemId(purchaseOrderItemId);
                return await this._goodsReceivedNoteItemRepository.AllMatchingAsync<GoodsReceivedNoteItemDTO>(specification, serviceHeader);
            }
        }

        /// <summary>
        /// The FindGoodsReceivedNoteItemsByGoodsReceivedNoteIdFilterInPageAsync
        /// </summary>
        /// <param name="goodsReceivedNoteId">The goodsReceivedNoteId<see cref="Guid"/></param>
        /// <param name="text">The text<see cref="string"/></param>
        /// <param name="pageIndex">The pageIndex<see cref="int"/></param>
        /// <param name="pageSize">The pageSize<see cref="int"/></param>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader"/></param>
        /// <returns>The <see cref="Task{PageCollectionInfo{GoodsReceivedNoteItemDTO}}"/></returns>
        public async Task<PageCollectionInfo<GoodsReceivedNoteItemDTO>> FindGoodsReceivedNoteItemsByGoodsReceivedNoteIdFilterInPageAsync(Guid goodsReceivedNoteId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            // Pages one note's items with an optional text filter, ordered by SequentialId like
            // the other paged queries.
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var specification = GoodsReceivedNoteItemSpecifications.GoodsReceivedNoteItemByGoodsReceivedNoteIdWithText(goodsReceivedNoteId, text);
                var sortExpression = new List<string> { "SequentialId" };
                return await this._goodsReceivedNoteItemRepository.AllMatchingPagedAsync<GoodsReceivedNoteItemDTO>(specification, pageIndex, pageSize, sortExpression, true, serviceHeader);
            }
        }

        /// <summary>
        /// The RemoveGoodsReceivedNoteItemAsync
        /// </summary>
        /// <param name="goodsReceivedNoteItems">The goodsReceivedNoteItems<see cref="List{GoodsReceivedNoteItemDTO}"/></param>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader"/></param>
        /// <returns>The <see cref="Task{bool}"/></returns>
        public async Task<bool> RemoveGoodsReceivedNoteItemAsync(List<GoodsReceivedNoteItemDTO> goodsReceivedNoteItems, ServiceHeader serviceHeader)
        {
            // The workflow check uses the first item's note id and reference number, so all items
            // passed are taken to belong to one note.
            if (this._workflowAppService.IsWorkflowInProgress(goodsReceivedNoteItems.FirstOrDefault().GoodsReceivedNoteId,
               (int)WorkflowTypes.GoodsReceivedNotes, serviceHeader))
            {
                throw new InvalidOperationException($"Workflow is in progress for this GRN Ref# {goodsReceivedNoteItems.FirstOrDefault().GoodsReceivedNoteReferenceNumber}");
            }

            using (var dbContextScope = this._dbContextScopeFactory.Create())
            {
                // All removals are staged in one scope and saved together.
                foreach (var item in goodsReceivedNoteItems)
                {
                    // Items never saved, with an empty Id, are skipped, as are ids that no longer
                    // exist.
                    if (item.Id != Guid.Empty)
                    {
                        var entity = await this._goodsReceivedNoteItemRepository.GetAsync(item.Id, serviceHeader);

                        if (entity != null)
                        {
                            this._goodsReceivedNoteItemRepository.Remove(entity, serviceHeader);
                        }
                    }
                }

                // True when at least one removal was written.
                return (await dbContextScope.SaveChangesAsync(serviceHeader)) > 0;
            }
        }

        /// <summary>
        /// The UpdateGoodsReceivedNoteItemsAsync
        /// </summary>
        /// <param name="goodsReceivedNoteId">The goodsReceivedNoteId<see cref="Guid"/></param>
        /// <param name="goodsReceivedNoteItems">The goodsReceivedNoteItems<see cref="List{GoodsReceivedNoteItemDTO}"/></param>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader"/></param>
        /// <returns>The <see cref="Task{bool}"/></returns>
        public async Task<bool> UpdateGoodsReceivedNoteItemsAsync(Guid goodsReceivedNoteId, List<GoodsReceivedNoteItemDTO> goodsReceivedNoteItems, ServiceHeader serviceHeader)
        {
            // Only new items are inserted here; existing items are left alone and are changed
            // through UpdateGoodsReceivedNoteItemAsync.
            using (var dbContextScope = this._dbContextScopeFactory.Create())
            {
                foreach (var item in goodsReceivedNoteItems)
                {
                    // An empty Id marks a line not yet stored.
                    if (item.Id == Guid.Empty)
                    {
                        // New items are attached to the goodsReceivedNoteId argument, not to any
                        // note id carried on the item DTO.
                        GoodsReceivedNoteItem newEntity = GoodsReceivedNoteItemFactory.CreateGoodsReceivedNoteItem(goodsReceivedNoteId, item.ItemRegisterId, item.PurchaseOrderItemId, item.Quantity, item.UnitCost, item.TotalCost, item.Manufacturer, item.Model, item.SerialNumber, item.Status, item.IsPaid);
                        this._goodsReceivedNoteItemRepository.Add(newEntity, serviceHeader);
                    }
                }

                // True when at least one new item was saved; a list with no new items saves
                // nothing.
                return (await dbContextScope.SaveChangesAsync(serviceHeader)) > 0;
            }
        }
    }
}
