/*
 * Declares the application-service contract for inventory categories. It mixes async members that
 * return Tasks with synchronous ones that return a list, a page or a single DTO directly. The
 * synchronous list and page finders take updateDepth and traverseTree flags that the async finders
 * lack.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.ControlModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.ControlModule.Services
{
    public interface IInventoryCategoryAppService
    {
        Task<InventoryCategoryDTO> AddNewInventoryCategoryAsync(InventoryCategoryDTO inventoryCategoryDTO, ServiceHeader serviceHeader);
        Task<bool> UpdateInventoryCategoryAsync(InventoryCategoryDTO inventoryCategoryDTO, ServiceHeader serviceHeader);
        Task<List<InventoryCategoryDTO>> FindInventoryCategoriesAsync(ServiceHeader serviceHeader);
        /// <summary>
        /// Method to Find Inventory Categories from Cache
        /// </summary>
        List<InventoryCategoryDTO> FindCachedInventoryCategories(bool updateDepth, bool traverseTree, ServiceHeader serviceHeader);
        /// <summary>
        /// Method to Find Inventory Categories from Data Service
        /// </summary>
        PageCollectionInfo<InventoryCategoryDTO> FindInventoryCategories(string text, int pageIndex, int pageSize, bool updateDepth, bool traverseTree, ServiceHeader serviceHeader);
        /// <summary>
        /// Here the ServiceHeader comes first because C# requires optional parameters to follow
        /// required ones. When updateDepth and traverseTree are omitted, they default to false and
        /// true.
        /// </summary>
        List<InventoryCategoryDTO> FindInventoryCategories(ServiceHeader serviceHeader, bool updateDepth = false, bool traverseTree = true);
        Task<PageCollectionInfo<InventoryCategoryDTO>> FindInventoryCategoriesAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<PageCollectionInfo<InventoryCategoryDTO>> FindInventoryCategoriesAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        /// <summary>
        /// Synchronous single-category lookup by id; no async form of it is declared in this
        /// interface.
        /// </summary>
        InventoryCategoryDTO FindInventoryCategory(Guid inventoryCategoryId, ServiceHeader serviceHeader);
    }
}
