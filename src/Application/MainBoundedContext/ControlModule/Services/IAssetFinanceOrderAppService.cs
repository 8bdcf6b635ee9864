/*
 * Declares the contract for asset finance orders and their entries. An order is added with its
 * entry list in one synchronous call. Orders can be fetched by id, or paged by date range or by
 * supplier id with text search. Entries are read singly or per order. Every member takes a
 * ServiceHeader.
 */
namespace Application.MainBoundedContext.ControlModule.Services
{
    using Application.MainBoundedContext.DTO;
    using Application.MainBoundedContext.DTO.ControlModule;
    using Infrastructure.Crosscutting.Framework.Utils;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IAssetFinanceOrderAppService
    {
        /// <summary>
        /// The order and its entries are passed together, and the method returns the order DTO
        /// without a Task.
        /// </summary>
        AssetFinanceOrderDTO AddNewAssetFinanceOrder(AssetFinanceOrderDTO assetFinanceOrderDTO, List<AssetFinanceOrderEntryDTO> assetFinanceOrderEntries, ServiceHeader serviceHeader);
        Task<PageCollectionInfo<AssetFinanceOrderDTO>> FindAssetFinanceOrdersAsync(DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        /// <summary>
        /// This overload swaps the date range for a supplierId but keeps the text filter and
        /// paging.
        /// </summary>
        Task<PageCollectionInfo<AssetFinanceOrderDTO>> FindAssetFinanceOrdersAsync(Guid supplierId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        AssetFinanceOrderDTO FindAssetFinanceOrder(Guid assetFinanceOrderId, ServiceHeader serviceHeader);
        /// <summary>
        /// Despite taking an id named assetFinanceOrderItemId, this returns a single entry DTO.
        /// </summary>
        Task<AssetFinanceOrderEntryDTO> FindAssetFinanceOrderEntryAsync(Guid assetFinanceOrderItemId, ServiceHeader serviceHeader);
        Task<List<AssetFinanceOrderEntryDTO>> FindAssetFinanceOrderEntriesAsync(Guid assetFinanceOrderId, ServiceHeader serviceHeader);
    }
}
