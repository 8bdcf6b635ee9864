/*
 * Declares the contract for requisitions and their item lines, matching the purchase requisition
 * contract member for member, and every call takes a ServiceHeader last. Requisitions are added,
 * updated, removed and listed. They are also paged by text, by record status within dates, or by
 * department with or without those filters, and fetched by Guid in async or blocking form.
 * Approval takes an integer option and workflow start takes a record Guid and an employee Guid.
 * Lines are replaced from a list, updated singly, read by requisition, by page or by Guid, and
 * removed as a list or by one Guid.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.ControlModule;
using Domain.MainBoundedContext.AccountsModule;
using Domain.MainBoundedContext.ControlModule;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.ControlModule.Services
{
    /// <summary>
    /// Definition of the IRequisitionAppService interface
    /// <summary>
    public interface IRequisitionAppService
    {
        Task<RequisitionDTO> AddNewRequisitionAsync(RequisitionDTO requisitionDTO, ServiceHeader serviceHeader);

        Task<bool> UpdateRequisitionAsync(RequisitionDTO requisitionDTO, ServiceHeader serviceHeader);

        Task<List<RequisitionDTO>> FindRequisitionsAsync(ServiceHeader serviceHeader);

        Task<PageCollectionInfo<RequisitionDTO>> FindRequisitionsAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<RequisitionDTO>> FindRequisitionsAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<RequisitionDTO>> FindRequisitionsByRecordStatusAsync(Int32 recordStatus, DateTime startDate, DateTime endDate, String text, Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<RequisitionDTO>> FindRequisitionsAsync(Guid departmentId, Int32 recordStatus, DateTime startDate, DateTime endDate, String text, Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<RequisitionDTO>> FindRequisitionsAsync(Guid departmentId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<RequisitionDTO> FindRequisitionAsync(Guid requisitionId, ServiceHeader serviceHeader);

        /// <summary>
        /// Blocking counterpart of FindRequisitionAsync for synchronous callers.
        /// </summary>
        RequisitionDTO FindRequisition(Guid requisitionId, ServiceHeader serviceHeader);

        Task<bool> RemoveRequisitionAsync(Guid requisitionId, ServiceHeader serviceHeader);

        Task<bool> AuthorizeRequisitionAsync(Guid requisitionId, Int32 approvalOption, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes a generic recordId plus the employee Guid, the same shape as the workflow call in
        /// the other procurement contracts.
        /// </summary>
        Task<bool> InitiateWorkflowAsync(Guid recordId, Guid employeeId, ServiceHeader serviceHeader);

        Task<bool> UpdateRequisitionItemsAsync(Guid requisitionId, List<RequisitionItemDTO> requisitionItems, ServiceHeader serviceHeader);

        Task<bool> UpdateRequisitionItemAsync(RequisitionItemDTO requisitionItem, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<RequisitionItemDTO>> FindRequisitionItemsByRequisitionIdFilterInPageAsync(Guid requisitionId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<List<RequisitionItemDTO>> FindRequisitionItemsByRequisitionIdAsync(Guid requisitionId, ServiceHeader serviceHeader);

        Task<List<RequisitionItemDTO>> FindRequisitionItemsAsync(ServiceHeader serviceHeader);

        Task<RequisitionItemDTO> FindRequisitionItemAsync(Guid requisitionItemId, ServiceHeader serviceHeader);

        /// <summary>
        /// The list overload removes several lines in one call and reports a single bool for the
        /// whole batch.
        /// </summary>
        Task<bool> RemoveRequisitionItemAsync(List<RequisitionItemDTO> requisitionItems, ServiceHeader serviceHeader);

        Task<bool> RemoveRequisitionItemAsync(Guid requisitionItemId, ServiceHeader serviceHeader);
    }
}
