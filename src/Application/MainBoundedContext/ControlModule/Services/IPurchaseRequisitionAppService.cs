/*
 * Declares the contract for purchase requisitions and their item lines, and every call takes a
 * ServiceHeader last. Besides creating, updating and removing a requisition, it offers a full
 * list, plain and text paging, and paging by record status within a date range. It also offers two
 * department-scoped page queries, one of which adds the status and date filters. Approval and
 * workflow start sit alongside item calls that replace a requisition's lines from a list, update
 * one line, read lines by requisition, by page or by Guid, and remove lines either as a list or by
 * a single Guid.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.ControlModule;
using Domain.MainBoundedContext.AccountsModule;
using Domain.MainBoundedContext.ControlModule;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.ControlModule.Services
{
    /// <summary>
    /// Definition of the IPurchaseRequisitionAppService interface
    /// <summary>
    public interface IPurchaseRequisitionAppService
    {
        Task<PurchaseRequisitionDTO> AddNewPurchaseRequisitionAsync(PurchaseRequisitionDTO purchaseRequisitionDTO, ServiceHeader serviceHeader);

        Task<bool> UpdatePurchaseRequisitionAsync(PurchaseRequisitionDTO purchaseRequisitionDTO, ServiceHeader serviceHeader);

        Task<List<PurchaseRequisitionDTO>> FindPurchaseRequisitionsAsync(ServiceHeader serviceHeader);

        Task<PageCollectionInfo<PurchaseRequisitionDTO>> FindPurchaseRequisitionsAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<PurchaseRequisitionDTO>> FindPurchaseRequisitionsAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<PurchaseRequisitionDTO>> FindPurchaseRequisitionsByRecordStatusAsync(Int32 recordStatus, DateTime startDate, DateTime endDate, String text, Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Overload of FindPurchaseRequisitionsAsync that is told apart by its leading department
        /// Guid. It adds the record status and date range filters that the other department
        /// overload lacks.
        /// </summary>
        Task<PageCollectionInfo<PurchaseRequisitionDTO>> FindPurchaseRequisitionsAsync(Guid departmentId, Int32 recordStatus, DateTime startDate, DateTime endDate, String text, Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Department-scoped paging with text only, without any status or date filter.
        /// </summary>
        Task<PageCollectionInfo<PurchaseRequisitionDTO>> FindPurchaseRequisitionsAsync(Guid departmentId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<PurchaseRequisitionDTO> FindPurchaseRequisitionAsync(Guid purchaseRequisitionId, ServiceHeader serviceHeader);

        PurchaseRequisitionDTO FindPurchaseRequisition(Guid purchaseRequisitionId, ServiceHeader serviceHeader);

        /// <summary>
        /// Removes a whole requisition by Guid and reports the outcome as a bool; its item lines
        /// have their own removal calls below.
        /// </summary>
        Task<bool> RemovePurchaseRequisitionAsync(Guid purchaseRequisitionId, ServiceHeader serviceHeader);

        Task<bool> AuthorizePurchaseRequisitionAsync(Guid purchaseRequisitionId, Int32 approvalOption, ServiceHeader serviceHeader);

        Task<bool> InitiateWorkflowAsync(Guid recordId, Guid employeeId, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes the owning requisition's Guid together with the list of lines to apply to it.
        /// </summary>
        Task<bool> UpdatePurchaseRequisitionItemsAsync(Guid purchaseRequisitionId, List<PurchaseRequisitionItemDTO> purchaseRequisitionItems, ServiceHeader serviceHeader);

        Task<bool> UpdatePurchaseRequisitionItemAsync(PurchaseRequisitionItemDTO purchaseRequisitionItemDTO, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<PurchaseRequisitionItemDTO>> FindPurchaseRequisitionItemsByPurchaseRequisitionIdFilterInPageAsync(Guid purchaseRequisitionId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<List<PurchaseRequisitionItemDTO>> FindPurchaseRequisitionItemsByPurchaseRequisitionIdAsync(Guid purchaseRequisitionId, ServiceHeader serviceHeader);

        Task<List<PurchaseRequisitionItemDTO>> FindPurchaseRequisitionItemsAsync(ServiceHeader serviceHeader);

        Task<PurchaseRequisitionItemDTO> FindPurchaseRequisitionItemAsync(Guid purchaseRequisitionItemId, ServiceHeader serviceHeader);

        Task<bool> RemovePurchaseRequisitionItemAsync(List<PurchaseRequisitionItemDTO> purchaseRequisitionItems, ServiceHeader serviceHeader);

        /// <summary>
        /// Removes one line by Guid and is the single-item counterpart of the list overload above.
        /// </summary>
        Task<bool> RemovePurchaseRequisitionItemAsync(Guid purchaseRequisitionItemId, ServiceHeader serviceHeader);
    }
}
