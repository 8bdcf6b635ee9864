/*
 * Declares the application-service contract for goods received notes and their items, exchanged as
 * DTOs and keyed by Guid. A ServiceHeader is the last argument of every member. Note-level members
 * cover create, update, lookup, and paging by text, by record status and date range, or by
 * supplier and statuses, plus authorization and workflow start. Item-level members find items by
 * note, by note and status, by purchase order item or by their own id.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.ControlModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.ControlModule.Services
{
    public interface IGoodsReceivedNoteAppService
    {
        Task<GoodsReceivedNoteDTO> AddNewGoodsReceivedNoteAsync(GoodsReceivedNoteDTO goodsReceivedNoteDTO, ServiceHeader serviceHeader);
        Task<bool> UpdateGoodsReceivedNoteAsync(GoodsReceivedNoteDTO goodsReceivedNoteDTO, ServiceHeader serviceHeader);
        Task<List<GoodsReceivedNoteDTO>> FindGoodsReceivedNotesAsync(ServiceHeader serviceHeader);
        Task<PageCollectionInfo<GoodsReceivedNoteDTO>> FindGoodsReceivedNotesAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<PageCollectionInfo<GoodsReceivedNoteDTO>> FindGoodsReceivedNotesAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<GoodsReceivedNoteDTO> FindGoodsReceivedNoteAsync(Guid goodsReceivedNoteId, ServiceHeader serviceHeader);
        GoodsReceivedNoteDTO FindGoodsReceivedNote(Guid goodsReceivedNoteId, ServiceHeader serviceHeader);
        Task<PageCollectionInfo<GoodsReceivedNoteDTO>> FindGoodsReceivedNotesByRecordStatusAsync(int recordStatus, DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        /// <summary>
        /// Besides the supplier id, this takes both a recordStatus and a separate status as ints,
        /// so the two filters are passed independently.
        /// </summary>
        Task<PageCollectionInfo<GoodsReceivedNoteDTO>> FindGoodsReceivedNotesBySupplierIdAndStatusesAsync(Guid supplierId, int recordStatus, int status, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        /// <summary>
        /// Unlike AuthorizeDirectPurchaseAsync, this signature also takes a
        /// moduleNavigationItemCode between the approval option and the ServiceHeader.
        /// </summary>
        Task<bool> AuthorizeGoodsReceivedNoteAsync(Guid goodsReceivedNoteId, int approvalOption, int moduleNavigationItemCode, ServiceHeader serviceHeader);
        Task<bool> InitiateWorkflowAsync(Guid recordId, Guid employeeId, ServiceHeader serviceHeader);

        Task<GoodsReceivedNoteItemDTO> FindGoodsReceivedNoteItemAsync(Guid goodsReceivedNoteItemId, ServiceHeader serviceHeader);
        Task<bool> UpdateGoodsReceivedNoteItemAsync(GoodsReceivedNoteItemDTO goodsReceivedNoteItemDTO, ServiceHeader serviceHeader);
        Task<bool> UpdateGoodsReceivedNoteItemsAsync(Guid goodsReceivedNoteItemId, List<GoodsReceivedNoteItemDTO> goodsReceivedNoteItems, ServiceHeader serviceHeader);
        Task<List<GoodsReceivedNoteItemDTO>> FindGoodsReceivedNoteItemsByGoodsReceivedNoteIdAndStatusAsync(Guid goodsReceivedNoteId, int status, ServiceHeader serviceHeader);
        Task<List<GoodsReceivedNoteItemDTO>> FindGoodsReceivedNoteItemsByPurchaseOrderItemIdAsync(Guid purchaseOrderItemId, ServiceHeader serviceHeader);
        Task<PageCollectionInfo<GoodsReceivedNoteItemDTO>> FindGoodsReceivedNoteItemsByGoodsReceivedNoteIdFilterInPageAsync(Guid goodsReceivedNoteId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<List<GoodsReceivedNoteItemDTO>> FindGoodsReceivedNoteItemsByGoodsReceivedNoteIdAsync(Guid goodsReceivedNoteId, ServiceHeader serviceHeader);
        Task<List<GoodsReceivedNoteItemDTO>> FindGoodsReceivedNoteItemsAsync(ServiceHeader serviceHeader);
        /// <summary>
        /// Despite the singular name, this member takes a list of item DTOs; no removal overload
        /// taking an id is declared here.
        /// </summary>
        Task<bool> RemoveGoodsReceivedNoteItemAsync(List<GoodsReceivedNoteItemDTO> goodsReceivedNoteItems, ServiceHeader serviceHeader);
    }
}
