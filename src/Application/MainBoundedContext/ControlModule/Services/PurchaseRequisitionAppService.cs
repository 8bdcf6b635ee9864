/*
 * Manages purchase requisitions and their line items. Incoming DTOs are validated through binding
 * models, turned into aggregates by factories, stored through repositories, and mapped back to
 * DTOs on the way out. Writes run in a scope from the DbContext scope factory and commit with
 * SaveChangesAsync, and success means more than zero affected rows; reads run in read-only scopes.
 * The workflow service controls edits: updates and bulk item removals throw while a workflow is in
 * progress, InitiateWorkflowAsync registers one, and authorization only acts after the workflow
 * service reports a match.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Domain.MainBoundedContext.ControlModule.Aggregates.PurchaseRequisitionAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.PurchaseRequisitionItemAgg;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.ControlModule;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Application.MainBoundedContext.AdministrationModule.Services;

namespace Application.MainBoundedContext.ControlModule.Services {
    public class PurchaseRequisitionAppService : IPurchaseRequisitionAppService {
        /// <summary>
        /// Source of unit-of-work scopes: Create() is used by every write and ends in
        /// SaveChangesAsync, while CreateReadOnly() wraps every query.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        /// <summary>
        /// Repository for the requisition headers; it also runs the raw SQL that picks the next
        /// reference number.
        /// </summary>
        private readonly IRepository<PurchaseRequisition> _purchaseRequisitionRepository;
        /// <summary>
        /// Repository for the line items, which point to their requisition through
        /// PurchaseRequisitionId.
        /// </summary>
        private readonly IRepository<PurchaseRequisitionItem> _purchaseRequisitionItemRepository;
        /// <summary>
        /// Answers whether a workflow is in progress or matched for a record, and creates new
        /// workflows; all calls pass PurchaseRequisitionAccess as the permission type.
        /// </summary>
        private readonly IWorkflowAppService _workflowAppService;
        //ctor
        public PurchaseRequisitionAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<PurchaseRequisition> purchaseRequisitionRepository, IRepository<PurchaseRequisitionItem> purchaseRequisitionItemRepository, IWorkflowAppService workflowAppService) {
            // Each dependency is checked in turn, so the first null one is named in the
            // ArgumentNullException and no half-built service is left behind.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (purchaseRequisitionRepository == null)
                throw new ArgumentNullException("purchaseRequisitionRepository");
            if (purchaseRequisitionItemRepository == null)
                throw new ArgumentNullException("purchaseRequisitionItemRepository");
            if (workflowAppService == null)
                throw new ArgumentNullException("workflowAppService");

            this._dbContextScopeFactory = dbContextScopeFactory;
            this._purchaseRequisitionRepository = purchaseRequisitionRepository;
            this._purchaseRequisitionItemRepository = purchaseRequisitionItemRepository;
            this._workflowAppService = workflowAppService;
        }
        //Methods
        public async Task<PurchaseRequisitionDTO> AddNewPurchaseRequisitionAsync(PurchaseRequisitionDTO purchaseRequisitionDTO, ServiceHeader serviceHeader) {            
            var itemDTO = purchaseRequisitionDTO;
            // The DTO is projected onto a binding model so validation rules run before any scope
            // is opened or any database work starts.
            var model = itemDTO.ProjectedAs<PurchaseRequisitionBindingModel>();
            model.ValidateAll();
            // All validation messages are joined with newlines into one exception, so the caller
            // sees every failing rule at once rather than only the first.
            if (model.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, model.ErrorMessages));

            using (var scope = this._dbContextScopeFactory.Create()) {
                // Only department, branch, expected date and record status are taken from the DTO;
                // any other DTO values are not copied into the new aggregate.
                var aggregate = PurchaseRequisitionFactory.CreatePurchaseRequisition(itemDTO.DepartmentId, itemDTO.BranchId, itemDTO.ExpectedDate, (int)itemDTO.RecordStatus);
                // The reference number is computed in the database as the current maximum plus
                // one. With an empty table ISNULL turns the missing maximum into 0, giving 1; if
                // the highest existing number is 41, the new record gets 42. The table name is
                // built from the configured table prefix.
                aggregate.ReferenceNumber = this._purchaseRequisitionRepository.DatabaseSqlQuery<int>(String.Format("SELECT ISNULL(MAX(ReferenceNumber),0) + 1 AS Expr1 FROM {0}PurchaseRequisitions", DefaultSettings.Instance.TablePrefix), serviceHeader).FirstOrDefault();
                this._purchaseRequisitionRepository.Add(aggregate, serviceHeader);
                var affectedRows = await scope.SaveChangesAsync(serviceHeader);
                // Returns null instead of throwing when the save reports zero affected rows, so
                // callers must check for null.
                return (affectedRows > 0) ? aggregate.ProjectedAs<PurchaseRequisitionDTO>() : null;
            }
        }
        public async Task<PurchaseRequisitionDTO> FindPurchaseRequisitionAsync(Guid purchaseRequisitionId, ServiceHeader serviceHeader) {
            // The read-only scope only lives for the duration of the awaited query; the repository
            // maps the entity straight to the DTO.
            using (_dbContextScopeFactory.CreateReadOnly()) {
                return await _purchaseRequisitionRepository.GetAsync<PurchaseRequisitionDTO>(purchaseRequisitionId, serviceHeader);
            }
        }
        /// <summary>
        /// Blocking twin of FindPurchaseRequisitionAsync with the same read-only scope and mapping.
        /// </summary>
        public PurchaseRequisitionDTO FindPurchaseRequisition(Guid purchaseRequisitionId, ServiceHeader serviceHeader) {
            using (_dbContextScopeFactory.CreateReadOnly()) {
                return _purchaseRequisitionRepository.Get<PurchaseRequisitionDTO>(purchaseRequisitionId, serviceHeader);
            }
        }
        public async Task<List<PurchaseRequisitionDTO>> FindPurchaseRequisitionsAsync(ServiceHeader serviceHeader) {
            using (_dbContextScopeFactory.CreateReadOnly()) {
                // Returns every requisition with no filter and no paging.
                return await this._purchaseRequisitionRepository.GetAllAsync<PurchaseRequisitionDTO>(serviceHeader);
            }
        }
        public async Task<PageCollectionInfo<PurchaseRequisitionDTO>> FindPurchaseRequisitionsAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader) {
            using (_dbContextScopeFactory.CreateReadOnly()) {
                // Create the Specification that will filter the query
                var specification = PurchaseRequisitionSpecifications.DefaultSpec();
                // Every paged query in this service sorts on SequentialId, which gives a stable
                // order between pages.
                var sortOrder = new List<string>() { "SequentialId" };
                return await this._purchaseRequisitionRepository.AllMatchingPagedAsync<PurchaseRequisitionDTO>(specification, pageIndex, pageSize, sortOrder, true, serviceHeader);
            }
        }
        public async Task<PageCollectionInfo<PurchaseRequisitionDTO>> FindPurchaseRequisitionsAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader) {
            using (_dbContextScopeFactory.CreateReadOnly()) {
                // Create the Specification that will filter the query
                var specification = PurchaseRequisitionSpecifications.PurchaseRequisitionFullText(text);
                var sortOrder = new List<string>() { "SequentialId" };
                return await this._purchaseRequisitionRepository.AllMatchingPagedAsync<PurchaseRequisitionDTO>(specification, pageIndex, pageSize, sortOrder, true, serviceHeader);
            }
        }
        public async Task<PageCollectionInfo<PurchaseRequisitionDTO>> FindPurchaseRequisitionsByRecordStatusAsync(int recordStatus, DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader) {
            using (_dbContextScopeFactory.CreateReadOnly()) {
                // Create the Specification that will filter the query
                var specification = PurchaseRequisitionSpecifications.PurchaseRequisitionByRecordStatusWithDateRange(recordStatus, text, startDate, endDate);
                var sortOrder = new List<string>() { "SequentialId" };
                return await this._purchaseRequisitionRepository.AllMatchingPagedAsync<PurchaseRequisitionDTO>(specification, pageIndex, pageSize, sortOrder, true, serviceHeader);
            }
        }
        public async Task<PageCollectionInfo<PurchaseRequisitionDTO>> FindPurchaseRequisitionsAsync(Guid departmentId, int recordStatus, DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader) {
            using (_dbContextScopeFactory.CreateReadOnly()) {
                // Create the Specification that will filter the query
                var specification = PurchaseRequisitionSpecifications.PurchaseRequisitionByDepartmentIdAndRecordStatusWithDateRange(departmentId, recordStatus, text, startDate, endDate);
                var sortOrder = new List<string>() { "SequentialId" };
                return await this._purchaseRequisitionRepository.AllMatchingPagedAsync<PurchaseRequisitionDTO>(specification, pageIndex, pageSize, sortOrder, true, serviceHeader);
            }
        }
        public async Task<PageCollectionInfo<PurchaseRequisitionDTO>> FindPurchaseRequisitionsAsync(Guid departmentId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader) {
            using (_dbContextScopeFactory.CreateReadOnly()) {
                // Create the Specification that will filter the query
                var specification = PurchaseRequisitionSpecifications.PurchaseRequisitionsByDepartmentIdWithText(departmentId, text);
                var sortOrder = new List<string>() { "SequentialId" };
                return await this._purchaseRequisitionRepository.AllMatchingPagedAsync<PurchaseRequisitionDTO>(specification, pageIndex, pageSize, sortOrder, true, serviceHeader);
            }
        }
        public async Task<bool> RemovePurchaseRequisitionAsync(Guid purchaseRequisitionId, ServiceHeader serviceHeader) {
            using (var scope = this._dbContextScopeFactory.Create()) {
                // If the requisition does not exist nothing is removed, and the later save decides
                // the result.
                var persisted = await this._purchaseRequisitionRepository.GetAsync(purchaseRequisitionId, serviceHeader);
                if (persisted != null) {
                    //delete children
                    var purchaseRequisitionItems = await FindPurchaseRequisitionItemsByPurchaseRequisitionIdAsync(purchaseRequisitionId, serviceHeader);
                    if (purchaseRequisitionItems != null && purchaseRequisitionItems.Any()) {
                        foreach (var itemDTO in purchaseRequisitionItems) {
                            // Uses the single-id overload, which opens its own scope and saves on
                            // its own, one call per item.
                            await RemovePurchaseRequisitionItemAsync(itemDTO.Id, serviceHeader);
                        }
                    }                    
                    // The header is marked for removal only after all of its items have been
                    // processed.
                    this._purchaseRequisitionRepository.Remove(persisted, serviceHeader);
                }
                // With no requisition found there are normally no changes, so the method returns
                // false.
                var affectedRows = await scope.SaveChangesAsync(serviceHeader);
                return affectedRows > 0; 
            }
        }
        public async Task<bool> UpdatePurchaseRequisitionAsync(PurchaseRequisitionDTO purchaseRequisitionDTO, ServiceHeader serviceHeader) {
            var model = purchaseRequisitionDTO.ProjectedAs<PurchaseRequisitionBindingModel>();
            model.ValidateAll();
            if (model.HasErrors) {
                throw new InvalidOperationException(string.Join(Environment.NewLine, model.ErrorMessages));
            }

            // Checked before the write scope opens, so a requisition that is in a workflow is
            // rejected without loading it; the message quotes the DTO's reference number.
            if (_workflowAppService.IsWorkflowInProgress(purchaseRequisitionDTO.Id, (int)SystemPermissionType.PurchaseRequisitionAccess, serviceHeader)) {
                throw new InvalidOperationException(String.Format("Workflow is in progress for this PurchaseRequisition Ref# {0}", purchaseRequisitionDTO.ReferenceNumber));
            }
            using (var scope = this._dbContextScopeFactory.Create()) {
                var persisted = await this._purchaseRequisitionRepository.GetAsync(purchaseRequisitionDTO.Id, serviceHeader);
                if (persisted != null) {
                    // A fresh aggregate is built from the DTO and merged into the stored one, so
                    // only the values the factory sets take part in the update.
                    var updated = PurchaseRequisitionFactory.CreatePurchaseRequisition(purchaseRequisitionDTO.DepartmentId, purchaseRequisitionDTO.BranchId, purchaseRequisitionDTO.ExpectedDate, (int)purchaseRequisitionDTO.RecordStatus);
                    // The stored reference number is copied over so the merge keeps the number
                    // assigned at creation, whatever the DTO carries.
                    updated.ReferenceNumber = persisted.ReferenceNumber;
                    this._purchaseRequisitionRepository.Merge(persisted, updated, serviceHeader);
                }
                var affectedRows = await scope.SaveChangesAsync(serviceHeader);
                // A requisition id that does not exist leads to no changes and a false result, not
                // an exception.
                return affectedRows > 0;
            }
        }

        public async Task<bool> AuthorizePurchaseRequisitionAsync(Guid purchaseRequisitionId, int approvalOption, ServiceHeader serviceHeader) {
            var result = false;
            // The approval step only continues when the workflow service reports the workflow as
            // matched; otherwise the method returns false without reading the record.
            bool matched = this._workflowAppService.MarkWorkflowMatched(purchaseRequisitionId, (int)SystemPermissionType.PurchaseRequisitionAccess, serviceHeader);
            if (matched) {
                // The DTO is read through the read-only query first, and its Id is then used to
                // load the tracked entity inside the write scope.
                var purchaseRequisitionDTO = await this.FindPurchaseRequisitionAsync(purchaseRequisitionId, serviceHeader);
                using (var scope = this._dbContextScopeFactory.Create()) {
                    var record = await this._purchaseRequisitionRepository.GetAsync(purchaseRequisitionDTO.Id, serviceHeader);
                    // Only a record that is still UnderReview can be decided; a missing record or
                    // one in any other status returns false with nothing saved.
                    if (record == null || record.RecordStatus != (int)WorkflowRecordStatus.UnderReview) return result;
                    
                    //apply option
                    switch (approvalOption) {
                        // Authorized and Denied both stamp AuthorizedDate with the local server
                        // time, so the date records when the decision was made either way.
                        case (int)WorkflowRecordStatus.Authorized:
                            record.RecordStatus = (int)WorkflowRecordStatus.Authorized;
                            record.AuthorizedDate = DateTime.Now;
                            break;
                        case (int)WorkflowRecordStatus.Denied:
                            record.RecordStatus = (int)WorkflowRecordStatus.Denied;
                            record.AuthorizedDate = DateTime.Now;
                            break;
                    }

                    // Any other approvalOption value changes nothing on the record, so the save
                    // normally affects no rows and the result stays false.
                    var affectedRows = await scope.SaveChangesAsync(serviceHeader);
                    result = affectedRows > 0;
                }
            }
            return result;
        }

        public async Task<bool> InitiateWorkflowAsync(Guid recordId, Guid employeeId, ServiceHeader serviceHeader) {
            // The requisition is looked up first so the workflow can carry its id, branch and
            // reference number.
            var agg = await FindPurchaseRequisitionAsync(recordId, serviceHeader);
            if (agg != null) {
                var workflowDTO = new WorkflowDTO {
                    RecordId = agg.Id,
                    BranchId = agg.BranchId,
                    SystemPermissionType = (int)SystemPermissionType.PurchaseRequisitionAccess,
                    ReferenceNumber = agg.ReferenceNumber
                };
                // Success is whatever the workflow service reports; this method saves nothing
                // itself.
                return this._workflowAppService.AddNewWorkflow(workflowDTO, employeeId, serviceHeader);
            }
            // An unknown record id gives false instead of creating a workflow.
            return false;
        }

        public async Task<PurchaseRequisitionItemDTO> FindPurchaseRequisitionItemAsync(Guid purchaseRequisitionItemId, ServiceHeader serviceHeader) {
            using (_dbContextScopeFactory.CreateReadOnly()) {
                // Reads a single item by id in a read-only scope, mapped to its DTO.
                return await _purchaseRequisitionItemRepository.GetAsync<PurchaseRequisitionItemDTO>(purchaseRequisitionItemId, serviceHeader);
            }
        }

        public async Task<List<PurchaseRequisitionItemDTO>> FindPurchaseRequisitionItemsAsync(ServiceHeader serviceHeader) {
            using (_dbContextScopeFactory.CreateReadOnly()) {
                // Returns every item of every requisition, with no filter and no paging.
                return await this._purchaseRequisitionItemRepository.GetAllAsync<PurchaseRequisitionItemDTO>(serviceHeader);
            }
        }
        public async Task<PageCollectionInfo<PurchaseRequisitionItemDTO>> FindPurchaseRequisitionItemsByPurchaseRequisitionIdFilterInPageAsync(Guid purchaseRequisitionId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader) {
            using (_dbContextScopeFactory.CreateReadOnly()) {
                // Create the Specification that will filter the query
                var specification = PurchaseRequisitionItemSpecifications.PurchaseRequisitionItemByPurchaseRequisitionIdWithText(purchaseRequisitionId, text);
                var sortOrder = new List<string>() { "SequentialId" };
                return await this._purchaseRequisitionItemRepository.AllMatchingPagedAsync<PurchaseRequisitionItemDTO>(specification, pageIndex, pageSize, sortOrder, true, serviceHeader);
            }
        }
        public async Task<List<PurchaseRequisitionItemDTO>> FindPurchaseRequisitionItemsByPurchaseRequisitionIdAsync( Guid purchaseRequisitionId, ServiceHeader serviceHeader) {
            using (_dbContextScopeFactory.CreateReadOnly()) {
                // Unpaged list of all items of one requisition; the removal of a whole requisition
                // depends on it to find the children it deletes.
                var specification = PurchaseRequisitionItemSpecifications.PurchaseRequisitionItemWithPurchaseRequisitionId(purchaseRequisitionId);
                return await _purchaseRequisitionItemRepository.AllMatchingAsync<PurchaseRequisitionItemDTO>(specification, serviceHeader);
            }
        }
        public async Task<bool> RemovePurchaseRequisitionItemAsync(List<PurchaseRequisitionItemDTO> purchaseRequisitionItems, ServiceHeader serviceHeader) {
            // The workflow check uses only the first item's requisition, so the list is expected
            // to hold items of a single requisition.
            if (_workflowAppService.IsWorkflowInProgress(purchaseRequisitionItems.FirstOrDefault().PurchaseRequisitionId, (int)SystemPermissionType.PurchaseRequisitionAccess, serviceHeader)) {
                throw new InvalidOperationException(String.Format("Workflow is in progress for this PurchaseRequisition Ref# {0}", purchaseRequisitionItems.FirstOrDefault().PurchaseRequisitionReferenceNumber));
            }

            using (var scope = this._dbContextScopeFactory.Create()) {
                foreach (var purchaseRequisitionItemDTO in purchaseRequisitionItems) {
                    // Items with an empty id were never stored, so they are skipped; items that
                    // are no longer in the database are skipped too.
                    if (purchaseRequisitionItemDTO.Id != Guid.Empty) {
                        var agg = await this._purchaseRequisitionItemRepository.GetAsync(purchaseRequisitionItemDTO.Id, serviceHeader);
                        if (agg != null)
                            this._purchaseRequisitionItemRepository.Remove(agg, serviceHeader);
                    }
                }
                // All removals in the list are committed in one save, so the result is true when
                // at least one item was deleted.
                var affectedRows = await scope.SaveChangesAsync(serviceHeader);
                return affectedRows > 0;
            }
        }
        public async Task<bool> RemovePurchaseRequisitionItemAsync(Guid purchaseRequisitionItemId, ServiceHeader serviceHeader) {
            using (var scope = this._dbContextScopeFactory.Create()) {
                // No workflow check is made here, unlike the list overload; the requisition
                // removal calls this one for each child.
                var agg = await this._purchaseRequisitionItemRepository.GetAsync(purchaseRequisitionItemId, serviceHeader);
                if (agg != null)
                    this._purchaseRequisitionItemRepository.Remove(agg, serviceHeader);
                var affectedRows = await scope.SaveChangesAsync(serviceHeader);
                return affectedRows > 0;
            }
        }
        public async Task<bool> UpdatePurchaseRequisitionItemsAsync(Guid purchaseRequisitionId, List<PurchaseRequisitionItemDTO> PurchaseRequisitionItems, ServiceHeader serviceHeader) {
            using (var scope = this._dbContextScopeFactory.Create()) {
                // Inside the loop only new items are handled; items that already have an id are
                // neither changed nor removed.
                var specification = PurchaseRequisitionItemSpecifications.PurchaseRequisitionItemWithPurchaseRequisitionId(purchaseRequisitionId);
                foreach (var purchaseRequisitionItemDTO in PurchaseRequisitionItems) {
                    //insert only those items with empty guid
                    if (purchaseRequisitionItemDTO.Id == Guid.Empty) {
                        // The requisition id parameter, not the DTO's own PurchaseRequisitionId,
                        // links each new item to its requisition.
                        var purchaseRequisitionItem = PurchaseRequisitionItemFactory.CreatePurchaseRequisitionItem(purchaseRequisitionId, purchaseRequisitionItemDTO.Description, purchaseRequisitionItemDTO.Reason, purchaseRequisitionItemDTO.Quantity, purchaseRequisitionItemDTO.Status);
                        this._purchaseRequisitionItemRepository.Add(purchaseRequisitionItem, serviceHeader);
                    }
                }
                // Returns false when the list holds no new items, because nothing was added.
                var affectedRows = await scope.SaveChangesAsync(serviceHeader);
                return affectedRows > 0;
            }
        }
        public async Task<bool> UpdatePurchaseRequisitionItemAsync(PurchaseRequisitionItemDTO purchaseRequisitionItemDTO, ServiceHeader serviceHeader) {
            // Item DTOs go through their own binding model, and all errors are joined into one
            // exception as for requisitions.
            var model = purchaseRequisitionItemDTO.ProjectedAs<PurchaseRequisitionItemBindingModel>();
            model.ValidateAll();
            if (model.HasErrors) {
                throw new InvalidOperationException(string.Join(Environment.NewLine, model.ErrorMessages));
            }

            using (var scope = this._dbContextScopeFactory.Create()) {
                var persisted = await this._purchaseRequisitionItemRepository.GetAsync(purchaseRequisitionItemDTO.Id, serviceHeader);
                if (persisted != null) {
                    // The replacement item takes PurchaseRequisitionId from the DTO, so the merge
                    // can move the item to another requisition if the DTO says so.
                    var updated = PurchaseRequisitionItemFactory.CreatePurchaseRequisitionItem(purchaseRequisitionItemDTO.PurchaseRequisitionId, purchaseRequisitionItemDTO.Description, purchaseRequisitionItemDTO.Reason, purchaseRequisitionItemDTO.Quantity, purchaseRequisitionItemDTO.Status);
                    this._purchaseRequisitionItemRepository.Merge(persisted, updated, serviceHeader);
                }

                var affectedRows = await scope.SaveChangesAsync(serviceHeader);
                // An item id that does not exist gives false, since no merge takes place.
                return affectedRows > 0;
            }
        }
    }
}
