/*
 * Declares the contract for assets and three related record kinds: movement histories, disposals
 * and depreciations. Every member takes a ServiceHeader. All members return a Task except
 * FindAsset, which returns its DTO directly. Each record kind has its own add method and its own
 * finders, which look up by asset id or return a paged range between startDate and endDate with
 * text search. Disposals also move through separate update, audit and authorize calls, and the
 * audit and authorize calls take integer options.
 */
namespace Application.MainBoundedContext.ControlModule.Services
{
    using Application.MainBoundedContext.DTO;
    using Application.MainBoundedContext.DTO.ControlModule;
    using Infrastructure.Crosscutting.Framework.Utils;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IAssetAppService
    {
        /// <summary>
        /// Adding an asset also takes an int moduleNavigationItemCode, which the update method does
        /// not take.
        /// </summary>
        Task<AssetDTO> AddNewAssetAsync(AssetDTO assetDTO, int moduleNavigationItemCode, ServiceHeader serviceHeader);
        Task<bool> UpdateAssetAsync(AssetDTO assetDTO, ServiceHeader serviceHeader);
        Task<List<AssetDTO>> FindAssetsAsync(ServiceHeader serviceHeader);
        Task<List<AssetDTO>> FindAssetsByCustodianIdAsync(Guid custodianId, ServiceHeader serviceHeader);
        Task<PageCollectionInfo<AssetDTO>> FindAssetsAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<PageCollectionInfo<AssetDTO>> FindAssetsAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        /// <summary>
        /// This has the same parameters as the text search above but is a separately named query
        /// for assets for disposal.
        /// </summary>
        Task<PageCollectionInfo<AssetDTO>> FindAssetForDisposalAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        /// <summary>
        /// This is the only synchronous lookup here, and it has the same parameters as
        /// FindAssetAsync below.
        /// </summary>
        AssetDTO FindAsset(Guid assetId, ServiceHeader serviceHeader);
        Task<AssetDTO> FindAssetAsync(Guid assetId, ServiceHeader serviceHeader);
        Task<List<AssetDTO>> FindAssetsByItemRegisterIdAsync(Guid itemRegisterId, ServiceHeader serviceHeader);
        Task<List<AssetDTO>> FindAssetsByGoodsDispatchNoteIdAsync(Guid goodsDispatchNoteId, ServiceHeader serviceHeader);
        Task<List<AssetDTO>> FindAssetsNotDisposedAsync(ServiceHeader serviceHeader);

        Task<AssetMovementHistoryDTO> AddNewAssetMovementHistoryAsync(AssetMovementHistoryDTO assetMovementHistoryDTO, ServiceHeader serviceHeader);
        /// <summary>
        /// This overload takes a list of histories and returns one bool for the whole list, instead
        /// of a DTO.
        /// </summary>
        Task<bool> AddNewAssetMovementHistoryAsync(List<AssetMovementHistoryDTO> assetMovementHistoryDTOs, ServiceHeader serviceHeader);
        Task<AssetMovementHistoryDTO> FindLatestAssetMovementHistoryByAssetIdAsync(Guid assetId, ServiceHeader serviceHeader);
        Task<PageCollectionInfo<AssetMovementHistoryDTO>> FindAssetMovementHistoriesAsync(DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<List<AssetMovementHistoryDTO>> FindAssetMovementHistoriesAsync(Guid assetId, ServiceHeader serviceHeader);
        
        Task<AssetDisposalDTO> AddNewAssetDisposalAsync(AssetDisposalDTO assetDisposalDTO, ServiceHeader serviceHeader);
        Task<bool> UpdateAssetDisposalAsync(AssetDisposalDTO assetDisposalDTO, ServiceHeader serviceHeader);
        /// <summary>
        /// Audit takes the disposal DTO plus an int procurementAuditOption. Authorize, below, also
        /// takes a moduleNavigationItemCode.
        /// </summary>
        Task<bool> AuditAssetDisposalAsync(AssetDisposalDTO assetDisposalDTO, int procurementAuditOption, ServiceHeader serviceHeader);
        Task<bool> AuthorizeAssetDisposalAsync(AssetDisposalDTO assetDisposalDTO, int procurementAuthOption, int moduleNavigationItemCode, ServiceHeader serviceHeader);
        /// <summary>
        /// Besides the date range, text and paging, disposals can be filtered by an int
        /// recordStatus.
        /// </summary>
        Task<PageCollectionInfo<AssetDisposalDTO>> FindAssetDisposalsAsync(int recordStatus, DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// This takes no asset id or DTO, only a moduleNavigationItemCode, and returns a bool.
        /// </summary>
        Task<bool> AddNewAssetDepreciationAsync(int moduleNavigationItemCode, ServiceHeader serviceHeader);
        /// <summary>
        /// This returns one depreciation record per asset id, while the overload at the end returns
        /// the full list for that asset.
        /// </summary>
        Task<AssetDepreciationDTO> FindLastAssetDepreciationByAssetIdAsync(Guid assetId, ServiceHeader serviceHeader);
        Task<PageCollectionInfo<AssetDepreciationDTO>> FindAssetDepreciationsAsync(DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<List<AssetDepreciationDTO>> FindAssetDepreciationsAsync(Guid assetId, ServiceHeader serviceHeader);
    }
}
