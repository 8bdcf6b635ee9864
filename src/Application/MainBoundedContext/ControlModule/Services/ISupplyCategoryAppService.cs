using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.ControlModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.ControlModule.Services
{
    /// <summary>
    /// ISupplyCategoryAppService contract definition.
    /// </summary>
    public interface ISupplyCategoryAppService
    {
        /// <summary>
        /// Add a new SupplyCategory.
        /// </summary>
        /// <param name="supplyCategoryDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        Task<SupplyCategoryDTO> AddNewSupplyCategoryAsync(SupplyCategoryDTO supplyCategoryDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Update a SupplyCategory.
        /// </summary>
        /// <param name="supplyCategoryDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        Task<bool> UpdateSupplyCategoryAsync(SupplyCategoryDTO supplyCategoryDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// List all SupplyCategories
        /// </summary>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        Task<List<SupplyCategoryDTO>> FindSupplyCategoriesAsync(ServiceHeader serviceHeader);

        /// <summary>
        /// Searching SupplyCategory paging
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        Task<PageCollectionInfo<SupplyCategoryDTO>> FindSupplyCategoriesAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Searching SupplyCategory paging with criteria
        /// </summary>
        /// <param name="text"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        Task<PageCollectionInfo<SupplyCategoryDTO>> FindSupplyCategoriesAsync(String text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Find SupplyCategory
        /// </summary>
        /// <param name="supplyCategoryId"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        Task<SupplyCategoryDTO> FindSupplyCategoryAsync(Guid supplyCategoryId, ServiceHeader serviceHeader);
    }
}
