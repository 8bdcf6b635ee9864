/*
 * Declares the application-service contract for goods dispatch notes and their items, exchanged as
 * DTOs and keyed by Guid. A ServiceHeader is the last argument of every member. Note-level members
 * create, cancel, update, remove and find notes. Item-level members are looked up by note id, by
 * requisition item id or by their own id.
 */
using Application.MainBoundedContext.DTO;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO.ControlModule;

namespace Application.MainBoundedContext.ControlModule.Services
{
    public interface IGoodsDispatchNoteAppService
    {
        Task<GoodsDispatchNoteDTO> AddNewGoodsDispatchNoteAsync(GoodsDispatchNoteDTO goodsDispatchNoteDTO, ServiceHeader serviceHeader);
        /// <summary>
        /// Cancel takes the whole DTO, whereas RemoveGoodsDispatchNoteAsync takes only an id, so
        /// callers of the two need different inputs.
        /// </summary>
        Task<bool> CancelGoodsDispatchNoteAsync(GoodsDispatchNoteDTO goodsDispatchNoteDTO, ServiceHeader serviceHeader);
        Task<bool> UpdateGoodsDispatchNoteAsync(GoodsDispatchNoteDTO goodsDispatchNoteDTO, ServiceHeader serviceHeader);
        Task<List<GoodsDispatchNoteDTO>> FindGoodsDispatchNotesAsync(ServiceHeader serviceHeader);
        /// <summary>
        /// The three paged overloads of FindGoodsDispatchNotesAsync differ only in their extra
        /// filters. The overload that takes only a ServiceHeader returns a plain List with no
        /// paging.
        /// </summary>
        Task<PageCollectionInfo<GoodsDispatchNoteDTO>> FindGoodsDispatchNotesAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<PageCollectionInfo<GoodsDispatchNoteDTO>> FindGoodsDispatchNotesAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<PageCollectionInfo<GoodsDispatchNoteDTO>> FindGoodsDispatchNotesAsync(int status, DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<GoodsDispatchNoteDTO> FindGoodsDispatchNoteAsync(Guid goodsDispatchNoteId, ServiceHeader serviceHeader);
        GoodsDispatchNoteDTO FindGoodsDispatchNote(Guid goodsDispatchNoteId, ServiceHeader serviceHeader);
        Task<bool> RemoveGoodsDispatchNoteAsync(Guid goodsDispatchNoteId, ServiceHeader serviceHeader);

        Task<bool> UpdateGoodsDispatchNoteItemsAsync(Guid goodsDispatchNoteId, List<GoodsDispatchNoteItemDTO> goodsDispatchNoteItems, ServiceHeader serviceHeader);
        Task<List<GoodsDispatchNoteItemDTO>> FindGoodsDispatchNoteItemsByRequisitionItemIdAsync(Guid requisitionItemId, ServiceHeader serviceHeader);
        Task<PageCollectionInfo<GoodsDispatchNoteItemDTO>> FindGoodsDispatchNoteItemsByGoodsDispatchNoteIdFilterInPageAsync(Guid goodsDispatchNoteId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<List<GoodsDispatchNoteItemDTO>> FindGoodsDispatchNoteItemsByGoodsDispatchNoteIdAsync(Guid goodsDispatchNoteId, ServiceHeader serviceHeader);
        Task<List<GoodsDispatchNoteItemDTO>> FindGoodsDispatchNoteItemsAsync(ServiceHeader serviceHeader);
        /// <summary>
        /// RemoveGoodsDispatchNoteItemAsync is overloaded: this form takes a list of item DTOs,
        /// while the next takes a single item id.
        /// </summary>
        Task<bool> RemoveGoodsDispatchNoteItemAsync(List<GoodsDispatchNoteItemDTO> goodsDispatchNoteItems, ServiceHeader serviceHeader);
        Task<bool> RemoveGoodsDispatchNoteItemAsync(Guid goodsDispatchNoteItemId, ServiceHeader serviceHeader);
        Task<GoodsDispatchNoteItemDTO> FindGoodsDispatchNoteItemAsync(Guid goodsDispatchNoteItemId, ServiceHeader serviceHeader);
    }
}
