/*
 * Manages purchase orders and their items by validating incoming DTOs, building entities through
 * factories, running paged and filtered queries through specifications, and moving orders through
 * an approval workflow. Each method opens its own scope from the database context scope factory.
 * Queries use a read-only scope, and writes are persisted only when that scope's SaveChanges or
 * SaveChangesAsync runs. Order updates and item removals first ask the workflow service and refuse
 * to proceed while a workflow is in progress. InitiateWorkflowAsync registers a workflow for an
 * order. AuthorizePurchaseOrderAsync acts only after the workflow service reports a match, and
 * authorizing an order also activates its items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Application.Seedwork;
using Valrezo.EntityFramework.Interfaces;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.ControlModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.ControlModule.Aggregates.PurchaseOrderAgg;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.RoleAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.PurchaseOrderItemAgg;
using Application.MainBoundedContext.DTO.AdministrationModule;
using System.Linq.Expressions;
using Application.MainBoundedContext.AdministrationModule.Services;
using Infrastructure.Crosscutting.Framework.Utils;
namespace Application.MainBoundedContext.ControlModule.Services {
    public class PurchaseOrderAppService : IPurchaseOrderAppService {
        #region Fields

        /// <summary>
        /// Source of every database scope used here; the repositories below do their work inside
        /// whichever scope the calling method has opened.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;

        private readonly IRepository<PurchaseOrder> _purchaseOrderRepository;
        private readonly IRepository<PurchaseOrderItem> _purchaseOrderItemRepository;
        /// <summary>
        /// Gatekeeper for approval state, always addressed by a record id together with the
        /// PurchaseOrders permission type.
        /// </summary>
        private readonly IWorkflowAppService _workflowAppService;
        #endregion

        #region Constructors

        public PurchaseOrderAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<PurchaseOrder> purchaseOrderRepository, IRepository<PurchaseOrderItem> purchaseOrderItemRepository,
            IWorkflowAppService workflowAppService
            ) {
            // Every dependency is checked once here, so the methods below use the fields without
            // further null checks.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (purchaseOrderRepository == null)
                throw new ArgumentNullException("purchaseOrderRepository");
            if (purchaseOrderItemRepository == null)
                throw new ArgumentNullException("purchaseOrderItemRepository");
            if (workflowAppService == null)
                throw new ArgumentNullException("workflowAppService");

            _dbContextScopeFactory = dbContextScopeFactory;
            _purchaseOrderRepository = purchaseOrderRepository;
            _purchaseOrderItemRepository = purchaseOrderItemRepository;
            _workflowAppService = workflowAppService;
        }

        #endregion

        #region Functions

        public async Task<PurchaseOrderDTO> AddNewPurchaseOrderAsync(PurchaseOrderDTO purchaseOrderDTO, ServiceHeader serviceHeader) {
            // Validation runs on a binding model projected from the DTO before any scope is
            // opened, so invalid input never reaches the database; all error messages are joined
            // with newlines into one exception.
            PurchaseOrderBindingModel poBindingModel = purchaseOrderDTO.ProjectedAs<PurchaseOrderBindingModel>();
            poBindingModel.ValidateAll();
            if (poBindingModel.HasErrors) {
                throw new System.InvalidOperationException(String.Join(Environment.NewLine, poBindingModel.ErrorMessages));
            }
            using (var dbContextScope = _dbContextScopeFactory.Create()) {
                // The factory receives only supplier, branch, expected date, record status and
                // status; any reference number on the incoming DTO is not used.
                var purchaseOrder = PurchaseOrderFactory.CreatePurchaseOrder(purchaseOrderDTO.SupplierId, purchaseOrderDTO.BranchId, purchaseOrderDTO.ExpectedDate, purchaseOrderDTO.RecordStatus, purchaseOrderDTO.Status);
                // The reference number is one more than the highest stored in the prefixed
                // PurchaseOrders table, and ISNULL gives 1 for an empty table. For example, if the
                // current maximum is 41, the new order gets 42.
                purchaseOrder.ReferenceNumber = _purchaseOrderRepository.DatabaseSqlQuery<int>(string.Format(
                    "SELECT ISNULL(MAX(ReferenceNumber),0) + 1 AS Expr1 FROM {0}PurchaseOrders", DefaultSettings.Instance.TablePrefix), serviceHeader).FirstOrDefault();

                _purchaseOrderRepository.Add(purchaseOrder, serviceHeader);
                // The projected DTO is returned only when the save reports at least one affected
                // row; otherwise the caller gets null.
                return (await dbContextScope.SaveChangesAsync(serviceHeader)) > 0 ? purchaseOrder.ProjectedAs<PurchaseOrderDTO>() : null;
            }
        }

        /// <summary>
        /// Read-only lookup projected straight to a DTO. InitiateWorkflowAsync treats a null result
        /// as "no such order".
        /// </summary>
        public async Task<PurchaseOrderDTO> FindPurchaseOrderAsync(Guid purchaseOrderId, ServiceHeader serviceHeader) {
            using (_dbContextScopeFactory.CreateReadOnly()) {
                return await _purchaseOrderRepository.GetAsync<PurchaseOrderDTO>(purchaseOrderId, serviceHeader);
            }
        }

        /// <summary>
        /// Synchronous twin of FindPurchaseOrderAsync, with the same scope and projection.
        /// </summary>
        public PurchaseOrderDTO FindPurchaseOrder(Guid purchaseOrderId, ServiceHeader serviceHeader) {
            using (_dbContextScopeFactory.CreateReadOnly()) {
                return _purchaseOrderRepository.Get<PurchaseOrderDTO>(purchaseOrderId, serviceHeader);
            }
        }

        public async Task<List<PurchaseOrderDTO>> FindPurchaseOrdersAsync(ServiceHeader serviceHeader) {
            using (_dbContextScopeFactory.CreateReadOnly()) {
                return await _purchaseOrderRepository.GetAllAsync<PurchaseOrderDTO>(serviceHeader);
            }
        }

        /// <summary>
        /// Unfiltered paging through the default specification, sorted on SequentialId with the
        /// same sort flag as every paged query in this class.
        /// </summary>
        public async Task<PageCollectionInfo<PurchaseOrderDTO>> FindPurchaseOrdersAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader) {
            using (_dbContextScopeFactory.CreateReadOnly()) {
                var specification = PurchaseOrderSpecifications.DefaultSpec();
                List<string> sortColumns = new List<String>() { "SequentialId" };
                return await _purchaseOrderRepository.AllMatchingPagedAsync<PurchaseOrderDTO>(specification, pageIndex, pageSize, sortColumns, true, serviceHeader);
            }
        }

        public async Task<PageCollectionInfo<PurchaseOrderDTO>> FindPurchaseOrdersAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader) {
            using (_dbContextScopeFactory.CreateReadOnly()) {
                // Null, empty or whitespace-only text falls back to the default specification, so
                // a search for "  " lists the same page as no search at all.
                var specification = String.IsNullOrWhiteSpace(text) ? PurchaseOrderSpecifications.DefaultSpec() : PurchaseOrderSpecifications.PurchaseOrderFullText(text);
                List<string> sortColumns = new List<String>() { "SequentialId" };
                return await _purchaseOrderRepository.AllMatchingPagedAsync<PurchaseOrderDTO>(specification, pageIndex, pageSize, sortColumns, true, serviceHeader);
            }
        }

        public async Task<PageCollectionInfo<PurchaseOrderDTO>> FindPurchaseOrdersBySupplierIdAndStatusesAsync(Guid supplierId, int recordStatus, int status, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader) {
            using (_dbContextScopeFactory.CreateReadOnly()) {
                // Supplier, both status codes and the text are all passed to one combined
                // specification, so a page contains only orders that satisfy every filter.
                var specification = PurchaseOrderSpecifications.PurchaseOrderBySupplierIdWithTextAndStatuses(supplierId, recordStatus, status, text);
                List<string> sortColumns = new List<String>() { "SequentialId" };
                return await _purchaseOrderRepository.AllMatchingPagedAsync<PurchaseOrderDTO>(specification, pageIndex, pageSize, sortColumns, true, serviceHeader);
            }
        }
        public async Task<PageCollectionInfo<PurchaseOrderDTO>> FindPurchaseOrdersByRecordStatusAsync(int recordStatus, DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader) {
            using (_dbContextScopeFactory.CreateReadOnly()) {
                // The specification takes its arguments in a different order from this method
                // (record status, text, start, end), so keep the two in step when changing either
                // signature.
                var specification = PurchaseOrderSpecifications.PurchaseOrderByRecordStatusWithDateRange(recordStatus, text, startDate, endDate);
                List<string> sortColumns = new List<String>() { "SequentialId" };
                return await _purchaseOrderRepository.AllMatchingPagedAsync<PurchaseOrderDTO>(specification, pageIndex, pageSize, sortColumns, true, serviceHeader);
            }
        }

        public async Task<bool> UpdatePurchaseOrderAsync(PurchaseOrderDTO purchaseOrderDTO, ServiceHeader serviceHeader) {
            PurchaseOrderBindingModel poBindingModel = purchaseOrderDTO.ProjectedAs<PurchaseOrderBindingModel>();
            poBindingModel.ValidateAll();
            if (poBindingModel.HasErrors) {
                throw new System.InvalidOperationException(String.Join(Environment.NewLine, poBindingModel.ErrorMessages));
            }

            // The workflow check happens before any scope opens; the error message uses the
            // reference number carried by the DTO, not the stored one.
            if (_workflowAppService.IsWorkflowInProgress(purchaseOrderDTO.Id, (int)SystemPermissionType.PurchaseOrders, serviceHeader)) {
                throw new System.InvalidOperationException(String.Format("Workflow is in progress for this purchase order Ref# {0}", purchaseOrderDTO.ReferenceNumber));
            }

            using (var dbContextScope = _dbContextScopeFactory.Create()) {
                var purchaseOrder = await _purchaseOrderRepository.GetAsync(purchaseOrderDTO.Id, serviceHeader);
                // If no stored order exists nothing is staged, and the method returns true only
                // when the save reports affected rows.
                if (purchaseOrder != null) {
                    var updatedPurchaseOrder = PurchaseOrderFactory.CreatePurchaseOrder(purchaseOrderDTO.SupplierId, purchaseOrderDTO.BranchId, purchaseOrderDTO.ExpectedDate, purchaseOrderDTO.RecordStatus, purchaseOrderDTO.Status);
                    // A fresh entity is built from the DTO, but its reference number and
                    // authorization date are copied from the stored order so that an edit cannot
                    // change either; Merge then applies the new values onto the tracked entity.
                    updatedPurchaseOrder.ReferenceNumber = purchaseOrder.ReferenceNumber;
                    updatedPurchaseOrder.AuthorizedDate = purchaseOrder.AuthorizedDate;
                    _purchaseOrderRepository.Merge(purchaseOrder, updatedPurchaseOrder, serviceHeader);
                }
                return (await dbContextScope.SaveChangesAsync(serviceHeader)) > 0;
            }
        }

        public async Task<bool> AuthorizePurchaseOrderAsync(Guid purchaseOrderId, int approvalOption, ServiceHeader serviceHeader) {
            var returnFlag = false;
            // Nothing is read or written unless the workflow service reports a match for this
            // order; otherwise the method returns false.
            if (_workflowAppService.MarkWorkflowMatched(purchaseOrderId, (int)SystemPermissionType.PurchaseOrders, serviceHeader)) {
                // The order is first read as a DTO in a read-only scope, then reloaded as a
                // tracked entity inside the writable scope so that its changes can be saved.
                var currentPurchaseOrderDTO = await FindPurchaseOrderAsync(purchaseOrderId, serviceHeader);
                using (var dbContextScope = _dbContextScopeFactory.Create()) {
                    var purchaseOrder = await _purchaseOrderRepository.GetAsync(currentPurchaseOrderDTO.Id, serviceHeader);
                    // Only an order still in the UnAuthorized state can be decided. Repeat calls
                    // on an authorized or rejected order return false and leave its authorization
                    // date as it was.
                    if (purchaseOrder == null || purchaseOrder.RecordStatus != (int)WorkflowRecordStatus.UnAuthorized)
                        return returnFlag;
                    // The integer option is cast to the workflow status enum. Any value other than
                    // Authorized or Rejected matches no case and leaves the entity unchanged,
                    // although the save below still runs.
                    switch ((WorkflowRecordStatus)approvalOption) {
                        // Approval stamps the local time, sets the payment status to Pending and
                        // then activates every item of the order.
                        case WorkflowRecordStatus.Authorized:
                            purchaseOrder.RecordStatus = (byte)WorkflowRecordStatus.Authorized;
                            purchaseOrder.AuthorizedDate = DateTime.Now;
                            purchaseOrder.Status = (byte)PaymentRelationshipStatus.Pending;
                            await AuthorizePurchaseOrderItemsAsync(currentPurchaseOrderDTO.Id, serviceHeader);
                            break;
                        // Rejection stamps the time and sets the payment status to Deleted; the
                        // order's items are not touched.
                        case WorkflowRecordStatus.Rejected:
                            purchaseOrder.RecordStatus = (byte)WorkflowRecordStatus.Rejected;
                            purchaseOrder.AuthorizedDate = DateTime.Now;
                            purchaseOrder.Status = (byte)PaymentRelationshipStatus.Deleted;
                            break;
                    }
                    // Unlike the other writes in this class, this save counts zero affected rows
                    // as success.
                    returnFlag = dbContextScope.SaveChanges(serviceHeader) >= 0;
                }
            }
            return returnFlag;
        }

        /// <summary>
        /// Activates every item of an order by rebuilding each one with its existing values,
        /// forcing its status to Active and merging the result back. It runs in its own scope and
        /// saves separately from the order.
        /// </summary>
        private async Task<bool> AuthorizePurchaseOrderItemsAsync(Guid purchaseOrderId, ServiceHeader serviceHeader) {
            using (var dbContextScope = _dbContextScopeFactory.Create()) {
                var purchaseOrderItemSpecification = PurchaseOrderItemSpecifications.PurchaseOrderItemWithPurchaseOrderId(purchaseOrderId);
                var purchaseOrderItems = await _purchaseOrderItemRepository.AllMatchingAsync(purchaseOrderItemSpecification, serviceHeader);
                // Guards against the repository returning no collection; an empty collection
                // simply skips the loop.
                if (purchaseOrderItems != null) {
                    foreach (var item in purchaseOrderItems) {
                        // Each item is fetched again by id to obtain the tracked entity that Merge
                        // updates.
                        var purchaseOrderItem = await _purchaseOrderItemRepository.GetAsync(item.Id, serviceHeader);
                        var updatedPurchaseOrderItem = PurchaseOrderItemFactory.CreatePurchaseOrderItem(purchaseOrderId, item.ItemRegisterId, item.QuotationItemId, item.Quantity, item.QuantitySupplied,
                            item.UnitCost, item.TotalCost, (int)item.Status);
                        updatedPurchaseOrderItem.Status = (byte)PurchaseOrderItemStatus.Active;
                        _purchaseOrderItemRepository.Merge(purchaseOrderItem, updatedPurchaseOrderItem, serviceHeader);
                    }
                }
                return (await dbContextScope.SaveChangesAsync(serviceHeader)) > 0;
            }
        }

        public async Task<bool> InitiateWorkflowAsync(Guid recordId, Guid employeeId, ServiceHeader serviceHeader) {
            var purchaseOrderDTO = await FindPurchaseOrderAsync(recordId, serviceHeader);
            if (purchaseOrderDTO != null) {
                // The workflow record links the order's id, branch and reference number to the
                // PurchaseOrders permission type, the same key that the workflow checks elsewhere
                // in this class use.
                var workflowDTO = new WorkflowDTO() { RecordId = purchaseOrderDTO.Id, BranchId = purchaseOrderDTO.BranchId, SystemPermissionType = (int)SystemPermissionType.PurchaseOrders, ReferenceNumber = purchaseOrderDTO.ReferenceNumber };
                return _workflowAppService.AddNewWorkflow(workflowDTO, employeeId, serviceHeader);
            }
            // An unknown order id starts no workflow.
            return false;
        }



        public async Task<PurchaseOrderItemDTO> FindPurchaseOrderItemAsync(Guid purchaseOrderItemId, ServiceHeader serviceHeader) {
            using (_dbContextScopeFactory.CreateReadOnly()) {
                return await _purchaseOrderItemRepository.GetAsync<PurchaseOrderItemDTO>(purchaseOrderItemId, serviceHeader);
            }
        }

        public async Task<List<PurchaseOrderItemDTO>> FindPurchaseOrderItemsAsync(ServiceHeader serviceHeader) {
            using (_dbContextScopeFactory.CreateReadOnly()) {
                var purchaseOrderItemSpecification = PurchaseOrderItemSpecifications.DefaultSpec();
                return await _purchaseOrderItemRepository.AllMatchingAsync<PurchaseOrderItemDTO>(purchaseOrderItemSpecification, serviceHeader);
            }
        }

        public async Task<List<PurchaseOrderItemDTO>> FindPurchaseOrderItemsByPurchaseOrderIdAsync(Guid purchaseOrderId, ServiceHeader serviceHeader) {
            using (_dbContextScopeFactory.CreateReadOnly()) {
                // Returns every item of one order regardless of item status.
                var purchaseOrderItemSpecification = PurchaseOrderItemSpecifications.PurchaseOrderItemWithPurchaseOrderId(purchaseOrderId);
                return await _purchaseOrderItemRepository.AllMatchingAsync<PurchaseOrderItemDTO>(purchaseOrderItemSpecification, serviceHeader);
            }
        }
        public async Task<List<PurchaseOrderItemDTO>> FindPurchaseOrderItemsByPurchaseOrderIdAndStatusAsync(Guid purchaseOrderId, int status, ServiceHeader serviceHeader) {
            using (_dbContextScopeFactory.CreateReadOnly()) {
                // Narrows the items of one order to a single status code.
                var purchaseOrderItemSpecification = PurchaseOrderItemSpecifications.PurchaseOrderItemByPurchaseOrderIdAndStatus(purchaseOrderId, status);
                return await _purchaseOrderItemRepository.AllMatchingAsync<PurchaseOrderItemDTO>(purchaseOrderItemSpecification, serviceHeader);
            }
        }

        public async Task<PageCollectionInfo<PurchaseOrderItemDTO>> FindPurchaseOrderItemsByPurchaseOrderIdFilterInPageAsync(Guid purchaseOrderId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader) {
            using (_dbContextScopeFactory.CreateReadOnly()) {
                // Text filtering is scoped to one order's items, and pages are sorted on
                // SequentialId like the order listings.
                var purchaseOrderItemSpecification = PurchaseOrderItemSpecifications.PurchaseOrderItemByPurchaseOrderIdWithText(purchaseOrderId, text);
                List<string> sortColumns = new List<String>() { "SequentialId" };
                return await _purchaseOrderItemRepository.AllMatchingPagedAsync<PurchaseOrderItemDTO>(purchaseOrderItemSpecification, pageIndex, pageSize, sortColumns, true, serviceHeader);
            }
        }

        public async Task<bool> RemovePurchaseOrderItemAsync(List<PurchaseOrderItemDTO> purchaseOrderItems, ServiceHeader serviceHeader) {
            var firstPurchaseOrderItem = purchaseOrderItems.FirstOrDefault();
            // Only the first item's order is checked for a running workflow, so callers should
            // pass items belonging to a single order. An empty list skips the check, stages
            // nothing, and the result depends on the save count.
            if (firstPurchaseOrderItem != null && _workflowAppService.IsWorkflowInProgress(firstPurchaseOrderItem.PurchaseOrderId, (int)SystemPermissionType.PurchaseOrders, serviceHeader)) {
                throw new System.InvalidOperationException(String.Format("Workflow is in progress for this purchase order Ref# {0}", firstPurchaseOrderItem.PurchaseOrderReferenceNumber));
            }
            using (var dbContextScope = _dbContextScopeFactory.Create()) {
                foreach (var purchaseOrderItemDto in purchaseOrderItems) {
                    var purchaseOrderItemId = purchaseOrderItemDto.Id;
                    // Entries with an empty id, and ids with no stored item, are skipped without
                    // error.
                    if (purchaseOrderItemId != Guid.Empty) {
                        var purchaseOrderItem = await _purchaseOrderItemRepository.GetAsync(purchaseOrderItemDto.Id, serviceHeader);
                        if (purchaseOrderItem != null) {
                            _purchaseOrderItemRepository.Remove(purchaseOrderItem, serviceHeader);
                        }
                    }
                }
                return (await dbContextScope.SaveChangesAsync(serviceHeader)) > 0;
            }
        }

        public async Task<bool> UpdatePurchaseOrderItemsAsync(Guid purchaseOrderId, List<PurchaseOrderItemDTO> purchaseOrderItems, ServiceHeader serviceHeader) {
            using (var dbContextScope = _dbContextScopeFactory.Create()) {
                foreach (var purchaseOrderItemDto in purchaseOrderItems) {
                    // Only entries with an empty id are treated as new and added; entries that
                    // already have an id are ignored here. Each new item takes the purchaseOrderId
                    // argument rather than the order id on its DTO.
                    if (purchaseOrderItemDto.Id == Guid.Empty) {
                        var purchaseOrderItem = PurchaseOrderItemFactory.CreatePurchaseOrderItem(purchaseOrderId, purchaseOrderItemDto.ItemRegisterId, purchaseOrderItemDto.QuotationItemId,
                            purchaseOrderItemDto.Quantity, purchaseOrderItemDto.QuantitySupplied, purchaseOrderItemDto.UnitCost, purchaseOrderItemDto.TotalCost, purchaseOrderItemDto.Status);
                        _purchaseOrderItemRepository.Add(purchaseOrderItem, serviceHeader);

                    }
                }
                return (await dbContextScope.SaveChangesAsync(serviceHeader)) > 0;
            }
        }

        public async Task<bool> UpdatePurchaseOrderItemAsync(PurchaseOrderItemDTO purchaseOrderItemDTO, ServiceHeader serviceHeader) {
            // The item DTO is validated the same way as orders: every error message is joined into
            // one exception before any scope opens.
            PurchaseOrderItemBindingModel purchaseOrderItemBindingModel = purchaseOrderItemDTO.ProjectedAs<PurchaseOrderItemBindingModel>();
            purchaseOrderItemBindingModel.ValidateAll();
            if (purchaseOrderItemBindingModel.HasErrors) {
                throw new System.InvalidOperationException(String.Join(Environment.NewLine, purchaseOrderItemBindingModel.ErrorMessages));
            }

            using (var dbContextScope = _dbContextScopeFactory.Create()) {
                var purchaseOrderItem = await _purchaseOrderItemRepository.GetAsync(purchaseOrderItemDTO.Id, serviceHeader);
                if (purchaseOrderItem != null) {
                    // All values, including the owning order id, come from the DTO; none are
                    // carried over from the stored item before the merge.
                    var updatedPurchaseOrderItem = PurchaseOrderItemFactory.CreatePurchaseOrderItem(purchaseOrderItemDTO.PurchaseOrderId, purchaseOrderItemDTO.ItemRegisterId, purchaseOrderItemDTO.QuotationItemId,
                        purchaseOrderItemDTO.Quantity, purchaseOrderItemDTO.QuantitySupplied, purchaseOrderItemDTO.UnitCost, purchaseOrderItemDTO.TotalCost, purchaseOrderItemDTO.Status);
                    _purchaseOrderItemRepository.Merge(purchaseOrderItem, updatedPurchaseOrderItem, serviceHeader);
                }
                return (await dbContextScope.SaveChangesAsync(serviceHeader)) > 0;
            }
        }
        #endregion
    }
}
