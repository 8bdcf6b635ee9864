/*
 * Declares the contract for purchase orders and their item lines: creating and updating orders,
 * listing and paging them, fetching one by Guid, approving them and starting their workflow. Every
 * method takes a ServiceHeader last, and all but FindPurchaseOrder return a Task. Paged queries
 * return PageCollectionInfo and narrow either by free text, by supplier and statuses, or by record
 * status within a date range. Item lines can be updated singly or as a list, read by Guid, by
 * order, by order and status, or by page with text, and removed as a list.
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
    /// Definition of the IPurchaseOrderAppService interface
    /// <summary>
    public interface IPurchaseOrderAppService
    {
        Task<PurchaseOrderDTO> AddNewPurchaseOrderAsync(PurchaseOrderDTO purchaseOrderDTO, ServiceHeader serviceHeader);

        Task<bool> UpdatePurchaseOrderAsync(PurchaseOrderDTO purchaseOrderDTO, ServiceHeader serviceHeader);

        Task<List<PurchaseOrderDTO>> FindPurchaseOrdersAsync(ServiceHeader serviceHeader);

        Task<PageCollectionInfo<PurchaseOrderDTO>> FindPurchaseOrdersAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<PurchaseOrderDTO>> FindPurchaseOrdersAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes both a record status and a separate status as integers, so one query filters on
        /// two distinct integer states together with the supplier and the text.
        /// </summary>
        Task<PageCollectionInfo<PurchaseOrderDTO>> FindPurchaseOrdersBySupplierIdAndStatusesAsync(Guid supplierId, Int32 recordStatus, Int32 status, String text, Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<PurchaseOrderDTO>> FindPurchaseOrdersByRecordStatusAsync(Int32 recordStatus, DateTime startDate, DateTime endDate, String text, Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader);

        Task<PurchaseOrderDTO> FindPurchaseOrderAsync(Guid purchaseOrderId, ServiceHeader serviceHeader);

        PurchaseOrderDTO FindPurchaseOrder(Guid purchaseOrderId, ServiceHeader serviceHeader);

        /// <summary>
        /// The approval decision is an integer rather than a typed value, so callers and
        /// implementation must agree on its values.
        /// </summary>
        Task<bool> AuthorizePurchaseOrderAsync(Guid purchaseOrderId, Int32 approvalOption, ServiceHeader serviceHeader);

        Task<bool> InitiateWorkflowAsync(Guid recordId, Guid employeeId, ServiceHeader serviceHeader);

        Task<bool> UpdatePurchaseOrderItemAsync(PurchaseOrderItemDTO purchaseOrderItemDTO, ServiceHeader serviceHeader);

        Task<PurchaseOrderItemDTO> FindPurchaseOrderItemAsync(Guid purchaseOrderItemId, ServiceHeader serviceHeader);

        Task<bool> UpdatePurchaseOrderItemsAsync(Guid purchaseOrderItemId, List<PurchaseOrderItemDTO> purchaseOrderItems, ServiceHeader serviceHeader);

        Task<List<PurchaseOrderItemDTO>> FindPurchaseOrderItemsByPurchaseOrderIdAsync(Guid purchaseOrderId, ServiceHeader serviceHeader);

        /// <summary>
        /// Narrows an order's lines to one integer status, unlike the plain lookup by order above
        /// it.
        /// </summary>
        Task<List<PurchaseOrderItemDTO>> FindPurchaseOrderItemsByPurchaseOrderIdAndStatusAsync(Guid purchaseOrderId, Int32 status, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<PurchaseOrderItemDTO>> FindPurchaseOrderItemsByPurchaseOrderIdFilterInPageAsync(Guid purchaseOrderId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<List<PurchaseOrderItemDTO>> FindPurchaseOrderItemsAsync(ServiceHeader serviceHeader);

        Task<bool> RemovePurchaseOrderItemAsync(List<PurchaseOrderItemDTO> purchaseOrderItems, ServiceHeader serviceHeader);
    }
}
