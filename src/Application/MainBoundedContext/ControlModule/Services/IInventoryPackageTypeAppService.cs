/*
 * Declares the async application-service contract for inventory package types: add, update, a full
 * list, paged lists with or without search text, and lookup by id. Every member returns a Task and
 * takes a ServiceHeader as its last argument.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.ControlModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.ControlModule.Services
{
    public interface IInventoryPackageTypeAppService
    {
        /// <summary>
        /// Returns the added DTO, while UpdateInventoryPackageTypeAsync returns only a bool.
        /// </summary>
        Task<InventoryPackageTypeDTO> AddNewInventoryPackageTypeAsync(InventoryPackageTypeDTO inventoryPackageTypeDTO, ServiceHeader serviceHeader);        
        Task<bool> UpdateInventoryPackageTypeAsync(InventoryPackageTypeDTO inventoryPackageTypeDTO, ServiceHeader serviceHeader);
        Task<List<InventoryPackageTypeDTO>> FindInventoryPackageTypesAsync(ServiceHeader serviceHeader);
        Task<PageCollectionInfo<InventoryPackageTypeDTO>> FindInventoryPackageTypesAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<PageCollectionInfo<InventoryPackageTypeDTO>> FindInventoryPackageTypesAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<InventoryPackageTypeDTO> FindInventoryPackageTypeAsync(Guid inventoryPackageTypeId, ServiceHeader serviceHeader);
    }
}
