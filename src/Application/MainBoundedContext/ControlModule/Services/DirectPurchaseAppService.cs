using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Application.MainBoundedContext.DTO.ControlModule;
using Domain.MainBoundedContext.ControlModule.Aggregates.DirectPurchaseAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.DirectPurchaseItemAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using DefaultSettings = Infrastructure.Crosscutting.Framework.Utils.DefaultSettings;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.AdministrationModule.Services;
using IDbContextScopeFactory = Valrezo.EntityFramework.Interfaces.IDbContextScopeFactory;

namespace Application.MainBoundedContext.ControlModule.Services
{
    /// <summary>
    /// Provides services for manipulation of direct purchase aggregate and related entities
    /// </summary>
    public class DirectPurchaseAppService : IDirectPurchaseAppService
    {
        private readonly IRepository<DirectPurchase> _directPurchaseRepository;
        private readonly IRepository<DirectPurchaseItem> _directPurchaseItemRepository;
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IWorkflowAppService _workflowAppService;
        private readonly IItemRegisterAppService _itemRegisterAppService;
        private readonly IInventoryAppService _inventoryAppService;
        private readonly IAssetAppService _assetAppService;
        private readonly IInventoryMovementHistoryAppService _inventoryMovementHistoryAppService;

        /// <summary>
        /// Initializes a new instance of the DirectPurchaseAppService class
        /// </summary>
        /// <param name="dbContextScopeFactory">The scope factory that creates a scope wrapping our data source context (the object that allows us to access the database)</param>
        /// <param name="directPurchaseRepository">The repository for data access operations on DirectPurchase records</param>
        /// <param name="directPurchaseItemRepository">The repository for data access operations on DirectPurchaseItem records</param>
        public DirectPurchaseAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<DirectPurchase> directPurchaseRepository,
                                        IRepository<DirectPurchaseItem> directPurchaseItemRepository, IWorkflowAppService workflowAppService,
                                        IItemRegisterAppService itemRegisterAppService, IInventoryAppService inventoryAppService,
                                        IAssetAppService assetAppService, IInventoryMovementHistoryAppService inventoryMovementHistoryAppService)
        {
            // Every dependency is required. A null argument fails construction immediately instead
            // of failing later on first use.
            if (dbContextScopeFactory == null) throw new ArgumentNullException("dbContextScopeFactory");
            if (directPurchaseRepository == null) throw new ArgumentNullException("directPurchaseRepository");
            if (directPurchaseItemRepository == null) throw new ArgumentNullException("directPurchaseItemRepository");
            if (workflowAppService == null) throw new ArgumentNullException("workflowAppService");            
            if (itemRegisterAppService == null) throw new ArgumentNullException("itemRegisterAppService");
            if (assetAppService == null) throw new ArgumentNullException("assetAppService");
            if (inventoryAppService == null) throw new ArgumentNullException("inventoryAppService");
            if (inventoryMovementHistoryAppService == null) throw new ArgumentNullException("inventoryMovementHistoryAppService");

            this._dbContextScopeFactory = dbContextScopeFactory;
            this._directPurchaseRepository = directPurchaseRepository;
            this._directPurchaseItemRepository = directPurchaseItemRepository;
            this._workflowAppService = workflowAppService;
            this._itemRegisterAppService = itemRegisterAppService;
            this._assetAppService = assetAppService;
            this._inventoryAppService = inventoryAppService;
            this._inventoryMovementHistoryAppService = inventoryMovementHistoryAppService;
        }

        #region IDirectPurchaseAppService Members

        /// <summary>
        /// Creates new direct purchase details
        /// </summary>
        /// <param name="directPurchaseDTO">The direct purchase details to be created</param>
        /// <param name="serviceHeader">The header of service callee containing caller information</param>
        /// <returns>Direct purchase details</returns>
        public async Task<DirectPurchaseDTO> AddNewDirectPurchaseAsync(DirectPurchaseDTO directPurchaseDTO, ServiceHeader serviceHeader)
        {
            // A null input returns null without touching the database.
            if (directPurchaseDTO == null) return null;

            // Validation errors are joined, one per line, into a single exception message, and
            // nothing is written.
            directPurchaseDTO.ValidateAll();
            if (directPurchaseDTO.HasErrors)
            {
                throw new InvalidOperationException(String.Join(Environment.NewLine, directPurchaseDTO.ErrorMessages));
            }

            using (var scope = this._dbContextScopeFactory.Create())
            {
                var directPurchase = DirectPurchaseFactory.CreateDirectPurchase(directPurchaseDTO.BranchId,
                                        directPurchaseDTO.Remarks, directPurchaseDTO.RecordStatus);

                // The next reference number is one more than the highest stored, or 1 when the
                // table is empty (ISNULL turns the MAX of no rows into 0). Two concurrent adds can
                // read the same maximum, because the read and the insert are separate statements.
                directPurchase.ReferenceNumber = this._directPurchaseRepository.DatabaseSqlQuery<int>(
                    "SELECT ISNULL(MAX(ReferenceNumber),0) + 1 AS Expr1 FROM " + DefaultSettings.Instance.TablePrefix + this._directPurchaseRepository.Pluralize(),
                    serviceHeader).FirstOrDefault();

                this._directPurchaseRepository.Add(directPurchase, serviceHeader);

                // Returns null instead of the new record when the save affects no rows.
                return (await scope.SaveChangesAsync(serviceHeader) > 0) ? directPurchase.ProjectedAs<DirectPurchaseDTO>() : null;
            }
        }

        /// <summary>
        /// Authorizes direct purchase
        /// </summary>
        /// <param name="directPurchaseId">The direct purchase identifier</param>
        /// <param name="approvalOption">Approval option for workflow: Authorize or Reject</param>
        /// <param name="serviceHeader">The header of service callee containing caller information</param>
        /// <returns>True or false reflecting the success of the operation</returns>
        public async Task<bool> AuthorizeDirectPurchaseAsync(Guid directPurchaseId, int approvalOption, ServiceHeader serviceHeader)
        {
            var result = false;
            // The workflow step must match before anything is loaded or changed. If it does not,
            // the method returns false and the record is left alone.
            if (this._workflowAppService.MarkWorkflowMatched(directPurchaseId, (int)SystemPermissionType.AuthorizeRequisition, serviceHeader))
            {
                using (var scope = this._dbContextScopeFactory.Create())
                {
                    var directPurchase = await this._directPurchaseRepository.GetAsync(directPurchaseId, serviceHeader);
                    // Only a Pending purchase can be decided. An already approved or rejected
                    // record returns false, so a repeated call can never reprocess its items.
                    if (directPurchase == null || directPurchase.RecordStatus != (Byte)WorkflowRecordStatus.Pending)
                    {
                        return result;
                    }

                    // Any approval option other than Approved or Rejected leaves the status
                    // unchanged. SaveChangesAsync then usually affects no rows, so the result is
                    // false.
                    switch ((WorkflowRecordStatus)approvalOption)
                    {
                        case WorkflowRecordStatus.Approved:
                            {
                                directPurchase.RecordStatus = (Byte)WorkflowRecordStatus.Approved;
                                directPurchase.AuthorizedDate = DateTime.Now;
                            }
                            break;

                        case WorkflowRecordStatus.Rejected:
                            {
                                directPurchase.RecordStatus = (Byte)WorkflowRecordStatus.Rejected;
                                directPurchase.AuthorizedDate = DateTime.Now;
                            }
                            break;
                    }

                    var noOfAffectedRecords = await scope.SaveChangesAsync(serviceHeader);
                    result = noOfAffectedRecords > 0;
                }

                //! Update inventory or Create Asset and Depreciation when Direct Purchase is Approved
                if (result && approvalOption == (Int32)WorkflowRecordStatus.Approved)
                {
                    // Item processing runs after the approval scope has been disposed, outside its
                    // unit of work. If processing fails partway, the purchase stays Approved, and
                    // the Pending guard above prevents it from being processed again.
                    await this.ProcessDirectPurchaseAsync(directPurchaseId, serviceHeader);
                }
            }

            return result;
        }

        /// <summary>
        /// Finds and retrieves a direct purchase details by id
        /// </summary>
        /// <param name="directPurchaseId">The direct purchase's identifier</param>
        /// <param name="serviceHeader">The header of service callee containing caller information</param>
        /// <returns>The direct purchase instance</returns>
        public async Task<DirectPurchaseDTO> FindDirectPurchaseAsync(Guid directPurchaseId, ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var directPurchase = await this._directPurchaseRepository.GetAsync(directPurchaseId, serviceHeader);
                return directPurchase != null ? directPurchase.ProjectedAs<DirectPurchaseDTO>() : null;
            }
        }

        public DirectPurchaseDTO FindDirectPurchase(Guid directPurchaseId, ServiceHeader serviceHeader)
        {
            {
                using (this._dbContextScopeFactory.CreateReadOnly())
                {
                    var directPurchase = this._directPurchaseRepository.Get(directPurchaseId, serviceHeader);
                    return directPurchase != null ? directPurchase.ProjectedAs<DirectPurchaseDTO>() : null;
                }
            }

        }

        /// <summary>
        /// Finds and retrieves a direct purchase item details by id
        /// </summary>
        /// <param name="directPurchaseItemId">The direct purchase item's identifier</param>
        /// <param name="serviceHeader">The header of service callee containing caller information</param>
        /// <returns>The direct purchase item instance</returns>
        public async Task<DirectPurchaseItemDTO> FindDirectPurchaseItemAsync(Guid directPurchaseItemId, ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var directPurchaseItem = await this._directPurchaseItemRepository.GetAsync(directPurchaseItemId, serviceHeader);
                return directPurchaseItem != null ? directPurchaseItem.ProjectedAs<DirectPurchaseItemDTO>() : null;
            }
        }

        /// <summary>
        /// Finds and retrieves all direct purchase items
        /// </summary>
        /// <param name="serviceHeader">The header of service callee containing caller information</param>
        /// <returns>The collection of direct purchase items</returns>
        public async Task<List<DirectPurchaseItemDTO>> FindDirectPurchaseItemsAsync(ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var allAvailableDirectPurchaseItems = await this._directPurchaseItemRepository.GetAllAsync(serviceHeader);
                // Returns every item across all purchases, without paging.
                return allAvailableDirectPurchaseItems != null ? allAvailableDirectPurchaseItems.ProjectedAsCollection<DirectPurchaseItemDTO>() : null;
            }
        }

        /// <summary>
        /// Finds and retrieves direct purchase items by direct purchase identifier
        /// </summary>
        /// <param name="directPurchaseId">The direct purchase identifier</param>
        /// <param name="serviceHeader">The header of service callee containing caller information</param>
        /// <returns>The collection of direct purchase items found based on direct purchase identifier supplied</returns>
        public async Task<List<DirectPurchaseItemDTO>> FindDirectPurchaseItemsAsync(Guid directPurchaseId, ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var criteria = DirectPurchaseItemSpecifications.DirectPurchaseId(directPurchaseId);
                var allAvailableDirectPurchaseItems = await this._directPurchaseItemRepository.AllMatchingAsync(criteria, serviceHeader);
                return allAvailableDirectPurchaseItems != null ? allAvailableDirectPurchaseItems.ProjectedAsCollection<DirectPurchaseItemDTO>() : null;
            }
        }

        /// <summary>
        /// Finds and retrieves direct purchase items by direct purchase identifier
        /// </summary>
        /// <param name="directPurchaseId">The direct purchase identifier</param>
        /// <param name="text">The text used to filter results</param>
        /// <param name="pageIndex">The current page index</param>
        /// <param name="pageSize">The page size</param>
        /// <param name="serviceHeader">The header of service callee containing caller information</param>
        /// <returns>The collection of direct purchase items found based on direct purchase identifier supplied</returns>
        public async Task<PageCollectionInfo<DirectPurchaseItemDTO>> FindDirectPurchaseItemsAsync(Guid directPurchaseId, string text,
                                                                                                    Int32 pageIndex, Int32 pageSize,
                                                                                                    ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var criteria = DirectPurchaseItemSpecifications.DirectPurchaseIdWithText(directPurchaseId, text);
                var sortOrder = new List<String>() { "SequentialId" };
                // Results are sorted by SequentialId. The false flag is passed through to the
                // repository's paging call.
                var result = await this._directPurchaseItemRepository.AllMatchingPagedAsync(criteria, pageIndex, pageSize, sortOrder, false, serviceHeader);
                // A null paged result is passed through as null rather than as an empty page.
                if (result != null)
                {
                    var records = result.PageCollection.ProjectedAsCollection<DirectPurchaseItemDTO>();
                    var count = result.ItemsCount;
                    return new PageCollectionInfo<DirectPurchaseItemDTO>()
                    {
                        PageCollection = records,
                        ItemsCount = count
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Finds and retrieves all direct purchases
        /// </summary>
        /// <param name="serviceHeader">The header of service callee containing caller information</param>
        /// <returns>The collection of direct purchases</returns>
        public async Task<List<DirectPurchaseDTO>> FindDirectPurchasesAsync(ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var allAvailableDirectPurchases = await this._directPurchaseRepository.GetAllAsync(serviceHeader);
                return allAvailableDirectPurchases != null ? allAvailableDirectPurchases.ProjectedAsCollection<DirectPurchaseDTO>() : null;
            }
        }

        /// <summary>
        /// Finds and retrieves direct purchase based on paging parameters supplied
        /// </summary>
        /// <param name="recordStatus">The record status used to filter results</param>
        /// <param name="startDate">Start date parameter</param>
        /// <param name="endDate">The end date parameter</param>
        /// <param name="text">The text used to filter results</param>
        /// <param name="pageIndex">The current page index</param>
        /// <param name="pageSize">The page size</param>
        /// <param name="serviceHeader">The header of service callee containing caller information</param>
        /// <returns>A paged representation of direct purchases</returns>
        public async Task<PageCollectionInfo<DirectPurchaseDTO>> FindDirectPurchasesAsync(Int32 recordStatus, DateTime startDate, DateTime endDate, string text, Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                // The record status, text and date range are combined into one specification, and
                // paging is applied after filtering.
                var criteria = DirectPurchaseSpecifications.DirectPurchaseByRecordStatusWithDateRange(recordStatus, text, startDate, endDate);
                var sortOrder = new List<String>() { "SequentialId" };
                var result = await this._directPurchaseRepository.AllMatchingPagedAsync(criteria, pageIndex, pageSize, sortOrder, false, serviceHeader);
                if (result != null)
                {
                    var records = result.PageCollection.ProjectedAsCollection<DirectPurchaseDTO>();
                    var count = result.ItemsCount;
                    return new PageCollectionInfo<DirectPurchaseDTO>()
                    {
                        PageCollection = records,
                        ItemsCount = count
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Initiates workflow on direct purchase
        /// </summary>
        /// <param name="recordId">Record identifier</param>
        /// <param name="employeeId">The employee performing operation</param>
        /// <param name="serviceHeader">The header of service callee containing caller information</param>
        /// <returns>True or false reflecting the success of the operation</returns>
        public async Task<bool> InitiateWorkflowAsync(Guid recordId, Guid employeeId, ServiceHeader serviceHeader)
        {
            // The purchase is read in its own read-only scope before the workflow is created. A
            // missing record returns false.
            var directPurchase = await this.FindDirectPurchaseAsync(recordId, serviceHeader);
            if (directPurchase != null)
            {
                var workflow = new WorkflowDTO()
                {
                    RecordId = directPurchase.Id,
                    BranchId = directPurchase.BranchId,
                    SystemPermissionType = (Int32)SystemPermissionType.AuthorizeRequisition,
                    ReferenceNumber = directPurchase.ReferenceNumber
                };

                return this._workflowAppService.AddNewWorkflow(workflow, employeeId, serviceHeader);
            }

            return false;
        }

        /// <summary>
        /// Deletes direct purchase items
        /// </summary>
        /// <param name="directPurchaseItems">List of direct purchase items to be deleted</param>
        /// <param name="serviceHeader">The header of service callee containing caller information</param>
        /// <returns>True or false reflecting the success or failure of operation</returns>
        public async Task<bool> RemoveDirectPurchaseItemsAsync(List<DirectPurchaseItemDTO> directPurchaseItems, ServiceHeader serviceHeader)
        {
            if (directPurchaseItems != null && directPurchaseItems.Any())
            {
                // The workflow check uses the first item's parent purchase only. The list is
                // assumed to belong to a single direct purchase.
                if (this._workflowAppService.IsWorkflowInProgress(directPurchaseItems.FirstOrDefault().DirectPurchaseId,
                        (int)SystemPermissionType.AuthorizeRequisition, serviceHeader))
                {
                    throw new InvalidOperationException(String.Format("Workflow is in progress for this direct purchase Ref# {0}",
                        directPurchaseItems.FirstOrDefault().PaddedDirectPurchaseReferenceNumber));
                }

                using (var scope = this._dbContextScopeFactory.Create())
                {
                    foreach (var directPurchaseItemDTO in directPurchaseItems)
                    {
                        // Items with an empty id have never been saved, so there is nothing to
                        // delete for them.
                        if (directPurchaseItemDTO.Id != System.Guid.Empty)
                        {
                            var directPurchaseItem = await this._directPurchaseItemRepository.GetAsync(directPurchaseItemDTO.Id, serviceHeader);
                            if (directPurchaseItem != null)
                            {
                                this._directPurchaseItemRepository.Remove(directPurchaseItem, serviceHeader);
                            }
                        }
                    }

                    // Returns false when no listed item existed to remove.
                    return await scope.SaveChangesAsync(serviceHeader) > 0;
                }
            }

            return false;
        }

        /// <summary>
        /// Saves changes of modified direct purchase
        /// </summary>
        /// <param name="directPurchaseDTO">The direct purchase to be updated</param>
        /// <param name="serviceHeader">The header of service callee containing caller information</param>
        /// <returns>True or false reflecting the success of operation</returns>
        public async Task<bool> UpdateDirectPurchaseAsync(DirectPurchaseDTO directPurchaseDTO, ServiceHeader serviceHeader)
        {
            if (directPurchaseDTO == null) return false;

            directPurchaseDTO.ValidateAll();
            if (directPurchaseDTO.HasErrors)
            {
                throw new InvalidOperationException(String.Join(Environment.NewLine, directPurchaseDTO.ErrorMessages));
            }

            using (var scope = this._dbContextScopeFactory.Create())
            {
                var directPurchase = await this._directPurchaseRepository.GetAsync(directPurchaseDTO.Id, serviceHeader);
                if (directPurchase != null)
                {
                    var directPurchaseUpdate = DirectPurchaseFactory.CreateDirectPurchase(directPurchaseDTO.BranchId,
                            directPurchaseDTO.Remarks, directPurchaseDTO.RecordStatus);

                    // The stored reference number is copied onto the update so the merge cannot
                    // overwrite it with the factory's default.
                    directPurchaseUpdate.ReferenceNumber = directPurchase.ReferenceNumber;
                    this._directPurchaseRepository.Merge(directPurchase, directPurchaseUpdate, serviceHeader);
                }

                // When the purchase is not found, nothing is tracked, so the save affects no rows
                // and the method returns false.
                return await scope.SaveChangesAsync(serviceHeader) > 0;
            }
        }

        /// <summary>
        /// Saves changes of modified direct purchase item details
        /// </summary>
        /// <param name="directPurchaseItemDTO">The direct purchase item to be updated</param>
        /// <param name="serviceHeader">The header of service callee containing caller information</param>
        /// <returns>True or false reflecting the success of operation</returns>
        public async Task<bool> UpdateDirectPurchaseItemAsync(DirectPurchaseItemDTO directPurchaseItemDTO, ServiceHeader serviceHeader)
        {
            if (directPurchaseItemDTO == null) return false;

            directPurchaseItemDTO.ValidateAll();
            if (directPurchaseItemDTO.HasErrors)
            {
                throw new InvalidOperationException(String.Join(Environment.NewLine, directPurchaseItemDTO.ErrorMessages));
            }

            using (var scope = this._dbContextScopeFactory.Create())
            {
                var directPurchaseItem = await this._directPurchaseItemRepository.GetAsync(directPurchaseItemDTO.Id, serviceHeader);
                if (directPurchaseItem != null)
                {
                    var repairAndMaintenancePaymentItemUpdate = DirectPurchaseItemFactory.CreateDirectPurchaseItem(
                        directPurchaseItemDTO.DirectPurchaseId, directPurchaseItemDTO.ItemRegisterId, directPurchaseItemDTO.LocationId,
                        directPurchaseItemDTO.Quantity, directPurchaseItemDTO.UnitCost, directPurchaseItemDTO.Manufacturer,
                        directPurchaseItemDTO.Model, directPurchaseItemDTO.SerialNumber, directPurchaseItemDTO.Remarks);

                    // The merge replaces all item fields, including the parent purchase id, with
                    // the values from the transfer object.
                    this._directPurchaseItemRepository.Merge(directPurchaseItem, repairAndMaintenancePaymentItemUpdate, serviceHeader);
                }

                // An item that is not found yields false rather than an error.
                return await scope.SaveChangesAsync(serviceHeader) > 0;
            }
        }

        /// <summary>
        /// Saves changes of modified direct purchase items
        /// </summary>
        /// <param name="directPurchaseId">The parent direct purchase identifier reference</param>
        /// <param name="directPurchaseItems">List of direct purchase items to be altered</param>
        /// <param name="serviceHeader">The header of service callee containing caller information</param>
        /// <returns>True or false reflecting the success or failure of operation</returns>
        public async Task<bool> UpdateDirectPurchaseItemsAsync(Guid directPurchaseId, List<DirectPurchaseItemDTO> directPurchaseItems,
                                                                ServiceHeader serviceHeader)
        {
            if (directPurchaseItems != null && directPurchaseItems.Any())
            {
                using (var scope = this._dbContextScopeFactory.Create())
                {
                    foreach (var directPurchaseItemDTO in directPurchaseItems)
                    {
                        // Only items without an id are added. Items that already have an id are
                        // ignored here, so edits to them must go through
                        // UpdateDirectPurchaseItemAsync.
                        if (directPurchaseItemDTO.Id == Guid.Empty)
                        {
                            // New items are attached to the given directPurchaseId, not to the
                            // DirectPurchaseId carried on each transfer object.
                            var directPurchaseItemUpdate = DirectPurchaseItemFactory.CreateDirectPurchaseItem(directPurchaseId,
                                directPurchaseItemDTO.ItemRegisterId, directPurchaseItemDTO.LocationId, directPurchaseItemDTO.Quantity,
                                directPurchaseItemDTO.UnitCost, directPurchaseItemDTO.Manufacturer, directPurchaseItemDTO.Model,
                                directPurchaseItemDTO.SerialNumber, directPurchaseItemDTO.Remarks);

                            this._directPurchaseItemRepository.Add(directPurchaseItemUpdate, serviceHeader);
                        }
                    }

                    return await scope.SaveChangesAsync(serviceHeader) > 0;
                }
            }

            return false;
        }
        #endregion

        #region - Implement Application Functionality -

        /// <summary>
        /// Process direct purchase
        /// </summary>
        /// <param name="directPurchaseId">The direct purchase's identifier</param>
        /// <param name="serviceHeader">The header of service callee containing caller information</param>
        /// <returns>True if the direct purchase has items that were processed (update inventory, add inventory history record, create asset etc.)</returns>
        private async Task<bool> ProcessDirectPurchaseAsync(Guid directPurchaseId, ServiceHeader serviceHeader)
        {
            var directPurchaseItems = await this.FindDirectPurchaseItemsAsync(directPurchaseId, serviceHeader);
            // A purchase with no items returns false. The caller ignores this return value.
            if (directPurchaseItems == null || !directPurchaseItems.Any())
            {
                return false;
            }

            foreach (var item in directPurchaseItems)
            {
                // An item whose register cannot be found is skipped silently: no asset, no stock
                // change and no cost update.
                var itemRegister = await this._itemRegisterAppService.FindItemRegisterAsync(item.ItemRegisterId, serviceHeader);
                if (itemRegister != null)
                {
                    switch ((ItemRegisterType)itemRegister.ItemType)
                    {
                        case ItemRegisterType.Asset:
                            {
                                //! When an asset is purchased through direct purchase, create new asset record, depreciation and posting
                                for (int i = 1; i <= Convert.ToInt32(Math.Round(item.Quantity, 0)); i++)
                                {
                                    var asset = new AssetDTO()
                                    {
                                        ItemRegisterId = itemRegister.Id,
                                        BranchId = item.DirectPurchaseBranchId,
                                        SerialNumber = item.SerialNumber,
                                        Manufacturer = item.Manufacturer,
                                        Model = item.Model,
                                        TagNumber = String.Format("AST{0}{1}",
                                            DateTime.Now.ToString("yyyyMMddHHmmss"),
                                            StrongRandom.Next(100, 999).ToString()),
                                        PurchasePrice = item.UnitCost,
                                        OpeningBookValue = item.UnitCost,
                                        UsefulLife = itemRegister.AssetTypeUsefulLife.GetValueOrDefault(),
                                        ResidualValue = Decimal.Zero,
                                        LocationId = item.LocationId,
                                        Status = 0
                                    };

                                    // When several units share a line with no serial number, each
                                    // one gets a generated 32-character uppercase hexadecimal
                                    // serial so the units can be told apart. A single unit keeps
                                    // the null serial.
                                    if (item.SerialNumber == null && item.Quantity > Decimal.One)
                                    {
                                        asset.SerialNumber = System.Guid.NewGuid().ToString("N").ToUpper();
                                    }

                                    // The return value is not checked. A failed asset insert does
                                    // not stop the loop or change the method's result.
                                    await this._assetAppService.AddNewAssetAsync(asset,
                                        (Int32)SystemPermissionType.AuthorizeDepreciationPosting, serviceHeader);
                                }
                            }
                            break;

                        case ItemRegisterType.InventoryItem:
                            {
                                //! When an inventory item is purchased, restock inventory, create new inventory history record
                                var inventory = await this._inventoryAppService.FindInventoryItemAsync(itemRegister.Id, serviceHeader);
                                if (inventory != null)
                                {
                                    // The purchased quantity is added to the stock on hand. The
                                    // movement record's Balance below reads the total after this
                                    // addition.
                                    inventory.Quantity = inventory.Quantity + item.Quantity;
                                    // The movement history is written only if the inventory update
                                    // reports success, so the history never records a restock that
                                    // was not saved.
                                    if (await this._inventoryAppService.UpdateInventoryAsync(inventory, serviceHeader))
                                    {
                                        var inventoryMovementHistory = new InventoryMovementHistoryDTO()
                                        {
                                            InventoryId = inventory.Id,
                                            Details = "Direct Purchase > " + item.Remarks,
                                            Quantity = item.Quantity,
                                            UnitCost = item.UnitCost,
                                            Balance = inventory.Quantity,
                                            Source = serviceHeader.ApplicationUserName,
                                            Destination = null
                                        };

                                        await this._inventoryMovementHistoryAppService.AddNewInventoryMovementHistoryAsync(
                                            inventoryMovementHistory, serviceHeader);
                                    }
                                }
                                else
                                {
                                    // An item with no inventory record starts a new one whose
                                    // quantity equals the purchase quantity. Its unit price is
                                    // zero, not the purchase cost.
                                    var newInventory = new InventoryDTO()
                                    {
                                        ItemRegisterId = item.ItemRegisterId,
                                        UnitPrice = Decimal.Zero,
                                        Model = item.Model,
                                        Quantity = item.Quantity,
                                    };

                                    newInventory = await this._inventoryAppService.AddNewInventoryAsync(newInventory, serviceHeader);
                                    if (newInventory != null)
                                    {
                                        var inventoryMovementHistory = new InventoryMovementHistoryDTO()
                                        {
                                            InventoryId = newInventory.Id,
                                            Details = "Direct Purchase > " + item.Remarks,
                                            Quantity = item.Quantity,
                                            UnitCost = item.UnitCost,
                                            Balance = newInventory.Quantity,
                                            Source = serviceHeader.ApplicationUserName,
                                            Destination = null
                                        };

                                        await this._inventoryMovementHistoryAppService.AddNewInventoryMovementHistoryAsync(
                                            inventoryMovementHistory, serviceHeader);
                                    }
                                }

                                // The unit cost below is written to the catalogue for every found
                                // item register, whatever its type, including types that fall to
                                // the default case.
                                inventory = null;
                            }
                            break;

                        default:
                            break;
                    }

                    //! Save direct purchase unit cost on master cost list (item register)
                    itemRegister.EstimatedUnitCost = item.UnitCost;
                    await this._itemRegisterAppService.UpdateItemRegisterAsync(itemRegister, serviceHeader);
                    itemRegister = null;
                }
            } //! End Loop

            // True means the item list was walked. It does not mean every asset, inventory or
            // history call succeeded.
            return true;
        }
        #endregion
    }
}
