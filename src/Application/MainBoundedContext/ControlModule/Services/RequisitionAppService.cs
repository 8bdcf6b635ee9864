/*
 * Manages requisitions and their line items by checking incoming DTOs, opening a DbContext scope
 * for each operation and working through two repositories. It also asks a workflow service whether
 * a requisition may be edited or approved. Reads run inside read-only scopes and project entities
 * straight to DTOs. Most writes stage their changes in a writable scope and report success as
 * whether SaveChangesAsync affected more than zero rows. A requisition moves through workflow in
 * three steps: InitiateWorkflowAsync registers an Edit workflow, updates and bulk item removals
 * are refused while it is in progress, and AuthorizeRequisitionAsync changes status only after the
 * workflow is marked matched and the record is ForChecking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.AdministrationModule.Services;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Application.MainBoundedContext.DTO.ControlModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.ControlModule.Aggregates.RequisitionAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.RequisitionItemAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.ControlModule.Services
{

    /// <summary>
    /// The service holds no state beyond the four readonly collaborators set in the constructor.
    /// Each method creates its own scope instead of sharing one across calls.
    /// </summary>
    public class RequisitionAppService : IRequisitionAppService
    {
        /// <summary>
        /// Creates the unit-of-work scopes. Writable scopes from Create() commit through
        /// SaveChangesAsync, and CreateReadOnly() scopes only wrap queries.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<Requisition> _requisitionRepository;
        private readonly IRepository<RequisitionItem> _requisitionItemRepository;
        private readonly IWorkflowAppService _workflowAppService;

        public RequisitionAppService(
            IDbContextScopeFactory dbContextScopeFactory,
            IRepository<Requisition> requisitionRepository,
            IRepository<RequisitionItem> requisitionItemRepository,
            IWorkflowAppService workflowAppService)
        {

            // Each dependency is checked here, so the methods below never need to null-check the
            // fields.
            if (dbContextScopeFactory == null)
            {
                throw new ArgumentNullException("dbContextScopeFactory");
            }

            if (requisitionRepository == null)
            {
                throw new ArgumentNullException("requisitionRepository");
            }

            if (requisitionItemRepository == null)
            {
                throw new ArgumentNullException("requisitionItemRepository");
            }

            if (workflowAppService == null)
            {
                throw new ArgumentNullException("workflowAppService");
            }

            _dbContextScopeFactory = dbContextScopeFactory;
            _requisitionRepository = requisitionRepository;
            _requisitionItemRepository = requisitionItemRepository;
            _workflowAppService = workflowAppService;
        }

        /// <summary>
        /// Validation runs before any scope is opened. Invalid input therefore throws
        /// InvalidOperationException with every error message joined by newlines, and the database
        /// is never touched.
        /// </summary>
        public async Task<RequisitionDTO> AddNewRequisitionAsync(RequisitionDTO requisitionDTO,
                ServiceHeader serviceHeader)
        {

            var bindingModel = requisitionDTO.ProjectedAs<RequisitionBindingModel>();
            bindingModel.ValidateAll();
            if (bindingModel.HasErrors)
            {
                throw new InvalidOperationException(string.Join(Environment.NewLine,
                bindingModel.ErrorMessages));
            }
            using (var scope = _dbContextScopeFactory.Create())
            {

                // The entity is built only from these six DTO fields. Any Id or ReferenceNumber
                // carried by the DTO is ignored for a new requisition.
                var newRequisition = RequisitionFactory.CreateRequisition(requisitionDTO.DepartmentId,
                    requisitionDTO.BranchId,
                    requisitionDTO.ExpectedDate,
                    requisitionDTO.RecordStatus,
                    requisitionDTO.Status,
                    requisitionDTO.Reason);

                // Reads the highest existing reference number and adds one, with ISNULL turning an
                // empty table into 0 so the first requisition gets 1. For example, an existing
                // maximum of 41 gives 42. The table name is the configured prefix followed by
                // "Requisitions".
                newRequisition.ReferenceNumber = _requisitionRepository
                                                       .DatabaseSqlQuery<int>(
                                                       string
                                                       .Format
                                                       ("SELECT ISNULL(MAX(ReferenceNumber),0) + 1 AS Expr1 FROM {0}Requisitions",
                                                       DefaultSettings
                                                       .Instance
                                                       .TablePrefix),
                                                       serviceHeader)
                                                       .FirstOrDefault();


                _requisitionRepository.Add(newRequisition, serviceHeader);

                // Callers get the projected DTO only when the save wrote at least one row.
                // Otherwise they get null and must handle it.
                return (await scope.SaveChangesAsync(serviceHeader)) > 0
                    ? newRequisition.ProjectedAs<RequisitionDTO>()
                    : null;
            }
        }

        /// <summary>
        /// The read-only scope only wraps the query. GetAsync&lt;RequisitionDTO&gt; projects the
        /// entity to the DTO, so no entity is returned.
        /// </summary>
        public async Task<RequisitionDTO> FindRequisitionAsync(Guid requisitionId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return await _requisitionRepository.GetAsync<RequisitionDTO>(requisitionId, serviceHeader);
            }
        }

        /// <summary>
        /// Synchronous counterpart of FindRequisitionAsync, with the same read-only scope and
        /// projection.
        /// </summary>
        public RequisitionDTO FindRequisition(Guid requisitionId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _requisitionRepository.Get<RequisitionDTO>(requisitionId, serviceHeader);
            }
        }

        public async Task<List<RequisitionDTO>> FindRequisitionsAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return await _requisitionRepository.GetAllAsync<RequisitionDTO>(serviceHeader);
            }
        }

        public async Task<PageCollectionInfo<RequisitionDTO>> FindRequisitionsAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // DefaultSpec is the unfiltered case. Results are paged and ordered by
                // SequentialId, the same ordering used by every paged lookup in this service.
                var specification = RequisitionSpecifications.DefaultSpec();
                var orderBy = new List<string> { "SequentialId" };
                return await _requisitionRepository.AllMatchingPagedAsync<RequisitionDTO>(specification,
                    pageIndex,
                    pageSize,
                    orderBy,
                    true, serviceHeader);
            }
        }

        public async Task<PageCollectionInfo<RequisitionDTO>> FindRequisitionsAsync(string text, 
            int pageIndex, 
            int pageSize, 
            ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // A null, empty or whitespace search text falls back to DefaultSpec, so a blank
                // search returns the same page as the unfiltered overload.
                var specification = string.IsNullOrWhiteSpace(text)
                                        ? RequisitionSpecifications.DefaultSpec()
                                        : RequisitionSpecifications.RequisitionFullText(text);

                var orderBy = new List<string> { "SequentialId" };
                return await _requisitionRepository.AllMatchingPagedAsync<RequisitionDTO>(specification,
                    pageIndex,
                    pageSize,
                    orderBy,
                    true, serviceHeader);
            }
        }

        public async Task<PageCollectionInfo<RequisitionDTO>> FindRequisitionsByRecordStatusAsync(int recordStatus, 
            DateTime startDate,
            DateTime endDate,
            string text, 
            int pageIndex, 
            int pageSize, 
            ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Record status, search text and the start and end dates are all combined inside
                // the specification. How the date bounds are compared is decided there, not here.
                var specification = RequisitionSpecifications
                    .RequisitionByRecordStatusWithDateRange(recordStatus, text, startDate, endDate);
                var orderBy = new List<string> { "SequentialId" };
                return await _requisitionRepository.AllMatchingPagedAsync<RequisitionDTO>(specification,
                    pageIndex,
                    pageSize,
                    orderBy,
                    true, serviceHeader);
            }
        }

        public async Task<PageCollectionInfo<RequisitionDTO>> FindRequisitionsAsync(Guid departmentId,
            int recordStatus,
            DateTime startDate,
            DateTime endDate,
            string text,
            int pageIndex,
            int pageSize,
            ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Same as the record-status search but also restricted to one department.
                var specification = RequisitionSpecifications
                    .RequisitionByDepartmentIdAndRecordStatusWithDateRange(departmentId, recordStatus, text, startDate, endDate);
                var orderBy = new List<string> { "SequentialId" };
                return await _requisitionRepository.AllMatchingPagedAsync<RequisitionDTO>(specification,
                    pageIndex,
                    pageSize,
                    orderBy,
                    true, serviceHeader);
            }
        }

        public async Task<PageCollectionInfo<RequisitionDTO>> FindRequisitionsAsync(Guid departmentId, 
            string text,
            int pageIndex,
            int pageSize,
            ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Department and text filter only, with no status or date constraint.
                var specification = RequisitionSpecifications
                    .RequisitionsByDepartmentIdWithText(departmentId, text);
                var orderBy = new List<string> { "SequentialId" };
                return await _requisitionRepository.AllMatchingPagedAsync<RequisitionDTO>(specification,
                    pageIndex,
                    pageSize,
                    orderBy,
                    true, serviceHeader);
            }
        }

        /// <summary>
        /// Returns false when the requisition does not exist, because nothing is staged and the
        /// save affects zero rows.
        /// </summary>
        public async Task<bool> RemoveRequisitionAsync(Guid requisitionId, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.Create())
            {

                var persisted = await _requisitionRepository.GetAsync(requisitionId, serviceHeader);
                if (persisted != null)
                {
                    // Items are loaded and removed before the parent requisition. Each
                    // RemoveRequisitionItemAsync call opens its own scope and saves on its own, so
                    // the items are committed before the requisition removal is saved.
                    var requisitionItems = await FindRequisitionItemsByRequisitionIdAsync(requisitionId, serviceHeader);
                    if (requisitionItems != null && requisitionItems.Any())
                    {
                        foreach (var requisitionItem in requisitionItems)
                        {
                            await RemoveRequisitionItemAsync(requisitionItem.Id, serviceHeader);
                        }
                    }

                    // The requisition removal is only staged here and is committed by the
                    // SaveChangesAsync below.
                    _requisitionRepository.Remove(persisted, serviceHeader);
                }

                return (await scope.SaveChangesAsync(serviceHeader)) > 0;
            }
        }

        public async Task<bool> UpdateRequisitionAsync(RequisitionDTO requisitionDTO, ServiceHeader serviceHeader)
        {

            var bindingModel = requisitionDTO.ProjectedAs<RequisitionBindingModel>();
            bindingModel.ValidateAll();
            if (bindingModel.HasErrors)
            {
                throw new InvalidOperationException(string.Join(Environment.NewLine,
                bindingModel.ErrorMessages));
            }

            // Any in-progress Edit workflow for this requisition blocks the update. The exception
            // quotes the DTO's reference number, and the check runs before a scope is opened.
            if (_workflowAppService.IsWorkflowInProgress(requisitionDTO.Id,
                (byte)WorkflowOption.Edit,
                serviceHeader))
            {
                throw new InvalidOperationException(string
                    .Format("Workflow is in progress for this requisition Ref# {0}",
                    requisitionDTO.ReferenceNumber));
            }

            using (var scope = _dbContextScopeFactory.Create())
            {
                var persisted = await _requisitionRepository.GetAsync(requisitionDTO.Id, serviceHeader);
                if (persisted != null)
                {
                    // A fresh entity is built from the DTO and handed to Merge together with the
                    // persisted one. Copying the stored ReferenceNumber onto it keeps the value
                    // produced at creation instead of whatever the DTO carries.
                    var updated = RequisitionFactory.CreateRequisition(requisitionDTO.DepartmentId, 
                        requisitionDTO.BranchId,
                        requisitionDTO.ExpectedDate,
                        requisitionDTO.RecordStatus,
                        requisitionDTO.Status,
                        requisitionDTO.Reason);

                    updated.ReferenceNumber = persisted.ReferenceNumber;
                    _requisitionRepository.Merge(persisted, updated, serviceHeader);


                }

                // Returns false when no requisition matches the DTO's Id, since nothing was
                // merged.
                return (await scope.SaveChangesAsync(serviceHeader)) > 0;
            }
        }

        public async Task<bool> AuthorizeRequisitionAsync(Guid requisitionId, int approvalOption, ServiceHeader serviceHeader)
        {
            bool result = false;
            // Nothing happens unless the workflow service marks the Edit workflow for this record
            // as matched. If it does not, the method returns false.
            if (_workflowAppService.MarkWorkflowMatched(requisitionId, (byte)WorkflowOption.Edit, serviceHeader))
            {
                var requisitionDTO = await FindRequisitionAsync(requisitionId, serviceHeader);

                using (var scope = _dbContextScopeFactory.Create())
                {
                    var persisted = await _requisitionRepository.GetAsync(requisitionDTO.Id, serviceHeader);
                    // Only a requisition still in ForChecking can be approved or declined. A
                    // missing record or any other status returns false without saving.
                    if (persisted == null || persisted.RecordStatus != (byte)WorkflowRecordStatus.ForChecking)
                    {
                        return result;
                    }

                    // approvalOption is cast straight to WorkflowRecordStatus. Only Checked and
                    // Declined change the record, setting both the status and AuthorizedDate from
                    // local DateTime.Now. Any other value leaves the entity unmodified, so the
                    // save reports no rows and the method returns false.
                    var workflowRecordStatus = (WorkflowRecordStatus) approvalOption;
                    switch (workflowRecordStatus)
                    {
                        case WorkflowRecordStatus.Checked:
                            persisted.RecordStatus = (byte)workflowRecordStatus;
                            persisted.AuthorizedDate = DateTime.Now;
                            break;

                        case WorkflowRecordStatus.Declined:

                            persisted.RecordStatus = (byte)workflowRecordStatus;
                            persisted.AuthorizedDate = DateTime.Now;
                            break;
                    }

                    var recordsAffected = 0;

                    recordsAffected = await scope.SaveChangesAsync(serviceHeader);

                    result = recordsAffected > 0;
                }
            }

            return result;


        }

        /// <summary>
        /// Registers an Edit workflow for the requisition under the given employee, carrying its
        /// branch and reference number. Returns false when the requisition is not found. No scope
        /// is opened here, and the workflow call itself is synchronous.
        /// </summary>
        public async Task<bool> InitiateWorkflowAsync(Guid recordId, Guid employeeId, ServiceHeader serviceHeader)
        {
            var requisitionDTO = await FindRequisitionAsync(recordId, serviceHeader);
            if (requisitionDTO != null)
            {
                var workflowDTO = new WorkflowDTO
                {
                    RecordId = requisitionDTO.Id,
                    BranchId = requisitionDTO.BranchId,
                    SystemPermissionType = (byte)WorkflowOption.Edit,
                    ReferenceNumber = requisitionDTO.ReferenceNumber
                };

                return _workflowAppService.AddNewWorkflow(workflowDTO, employeeId, serviceHeader);
            }

            return false;

        }

        /// <summary>
        /// Item lookups mirror the requisition ones: a read-only scope wraps the query and the
        /// result is projected to RequisitionItemDTO.
        /// </summary>
        public async Task<RequisitionItemDTO> FindRequisitionItemAsync(Guid requisitionItemId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return await _requisitionItemRepository.GetAsync<RequisitionItemDTO>(requisitionItemId,
                    serviceHeader);
            }
        }

        public async Task<List<RequisitionItemDTO>> FindRequisitionItemsAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return await _requisitionItemRepository.GetAllAsync<RequisitionItemDTO>(serviceHeader);
            }
        }

        public async Task<PageCollectionInfo<RequisitionItemDTO>> FindRequisitionItemsByRequisitionIdFilterInPageAsync(Guid requisitionId,
            string text,
            int pageIndex,
            int pageSize,
            ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Returns one page of the items belonging to a single requisition, narrowed by the
                // search text and ordered by SequentialId.
                var specification = RequisitionItemSpecifications
                    .RequisitionItemByRequisitionIdWithText(requisitionId, text);

                var orderBy = new List<string> {"SequentialId"};
                return await _requisitionItemRepository.AllMatchingPagedAsync<RequisitionItemDTO>(specification,
                pageIndex,
                pageSize,
                orderBy,
                true, serviceHeader);
            }
        }

        /// <summary>
        /// Returns every item of one requisition with no paging. RemoveRequisitionAsync uses it to
        /// find the children it must delete first.
        /// </summary>
        public async Task<List<RequisitionItemDTO>> FindRequisitionItemsByRequisitionIdAsync(Guid requisitionId,
            ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = RequisitionItemSpecifications
                    .RequisitionItemWithRequisitionId(requisitionId);

                return await _requisitionItemRepository.AllMatchingAsync<RequisitionItemDTO>(specification,
                                                                                             serviceHeader);
            }
        }

        public async Task<bool> RemoveRequisitionItemAsync(List<RequisitionItemDTO> requisitionItems, ServiceHeader serviceHeader)
        {

            // The workflow check looks only at the first item's RequisitionId, so the list is
            // expected to hold items from a single requisition. An empty list skips the check and
            // removes nothing, so the method returns false.
            var firstRequisitionItem = requisitionItems.FirstOrDefault();
            if (firstRequisitionItem != null && _workflowAppService.IsWorkflowInProgress(firstRequisitionItem.RequisitionId,
                (byte)WorkflowOption.Edit,
                serviceHeader))
            {
                throw new InvalidOperationException(string
                    .Format("Workflow is in progress for this requisition Ref# {0}",
                    firstRequisitionItem.RequisitionReferenceNumber));
            }

            using (var scope = _dbContextScopeFactory.Create())
            {

                foreach (var requisitionItem in requisitionItems)
                {
                    // An item with an empty Id has never been saved, so it is skipped. Ids that
                    // are not found in the repository are also skipped silently.
                    if (requisitionItem.Id != Guid.Empty)
                    {
                        var persisted = await _requisitionItemRepository.GetAsync(requisitionItem.Id, serviceHeader);
                        if (persisted != null)
                        {
                            _requisitionItemRepository.Remove(persisted, serviceHeader);
                        }
                    }
                }

                // All removals in the list are committed together by this single save.
                return (await scope.SaveChangesAsync(serviceHeader)) > 0;
            }
        }

        /// <summary>
        /// Removes one item with no workflow check. Returns false when the id does not exist.
        /// </summary>
        public async Task<bool> RemoveRequisitionItemAsync(Guid requisitionItemId, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.Create())
            {

                var persisted = await _requisitionItemRepository.GetAsync(requisitionItemId, serviceHeader);
                if (persisted != null)
                {
                    _requisitionItemRepository.Remove(persisted, serviceHeader);
                }

                return (await scope.SaveChangesAsync(serviceHeader)) > 0;
            }
        }

        /// <summary>
        /// Only items whose Id is Guid.Empty are inserted, and each is linked to the requisitionId
        /// argument rather than the DTO's own RequisitionId. Items that already exist are left
        /// untouched.
        /// </summary>
        public async Task<bool> UpdateRequisitionItemsAsync(Guid requisitionId, List<RequisitionItemDTO> requisitionItems, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.Create())
            {
                var specification = RequisitionItemSpecifications
                .RequisitionItemWithRequisitionId(requisitionId);

                    foreach (var requisitionDetail in requisitionItems)
                    {
                        if (requisitionDetail.Id == Guid.Empty)
                        {
                            var newRequisitionDetail = RequisitionItemFactory.CreateRequisitionItem(requisitionId,
                                requisitionDetail.ItemRegisterId,
                                requisitionDetail.Quantity,
                                requisitionDetail.QuantityReceived,
                                requisitionDetail.Status);

                            _requisitionItemRepository.Add(newRequisitionDetail, serviceHeader);

                        }
                    }

                // Returns false when the list holds no new items, because nothing was added.
                return (await scope.SaveChangesAsync(serviceHeader)) > 0;
            }
        }

        /// <summary>
        /// Updates one item. Validation runs before any scope is opened, and no workflow check is
        /// made.
        /// </summary>
        public async Task<bool> UpdateRequisitionItemAsync(RequisitionItemDTO requisitionItem, ServiceHeader serviceHeader)
        {
            var bindingModel = requisitionItem.ProjectedAs<RequisitionItemBindingModel>();
            bindingModel.ValidateAll();
            if (bindingModel.HasErrors)
            {
                throw new InvalidOperationException(string.Join(Environment.NewLine,
                bindingModel.ErrorMessages));
            }
            using (var scope = _dbContextScopeFactory.Create())
            {
                var persisted = await _requisitionItemRepository
                                        .GetAsync(requisitionItem.Id, serviceHeader);
                if (persisted != null)
                {
                    // The replacement entity takes its RequisitionId from the DTO, so whatever
                    // value the DTO carries is passed to Merge.
                    var updated = RequisitionItemFactory.CreateRequisitionItem(requisitionItem.RequisitionId,
                        requisitionItem.ItemRegisterId,
                        requisitionItem.Quantity,
                        requisitionItem.QuantityReceived,
                        requisitionItem.Status);

                    _requisitionItemRepository.Merge(persisted, updated, serviceHeader);


                }

                // Returns false when no item with the DTO's Id exists.
                return (await scope.SaveChangesAsync(serviceHeader)) > 0;
            }
        }
    }
}
