/*
 * Declares the async application-service contract for inventory units of measure: add, update, a
 * full list, paged lists with or without search text, and lookup by id. Every member returns a
 * Task and takes a ServiceHeader as its last argument.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.ControlModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.ControlModule.Services
{
    public interface IInventoryUnitOfMeasureAppService
    {
        Task<InventoryUnitOfMeasureDTO> AddNewInventoryUnitOfMeasureAsync(InventoryUnitOfMeasureDTO inventoryUnitOfMeasureDTO, ServiceHeader serviceHeader);        
        Task<bool> UpdateInventoryUnitOfMeasureAsync(InventoryUnitOfMeasureDTO inventoryUnitOfMeasureDTO, ServiceHeader serviceHeader);
        /// <summary>
        /// The list finders use the plural name FindInventoryUnitsOfMeasureAsync, while the lookup
        /// by id uses the singular FindInventoryUnitOfMeasureAsync.
        /// </summary>
        Task<List<InventoryUnitOfMeasureDTO>> FindInventoryUnitsOfMeasureAsync(ServiceHeader serviceHeader);
        Task<PageCollectionInfo<InventoryUnitOfMeasureDTO>> FindInventoryUnitsOfMeasureAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<PageCollectionInfo<InventoryUnitOfMeasureDTO>> FindInventoryUnitsOfMeasureAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<InventoryUnitOfMeasureDTO> FindInventoryUnitOfMeasureAsync(Guid inventoryUnitOfMeasureId, ServiceHeader serviceHeader);
    }
}
