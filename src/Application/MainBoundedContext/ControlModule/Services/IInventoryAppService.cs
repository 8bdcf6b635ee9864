/*
 * Declares the lookups and updates of inventory records, by record Id or item register Id, mostly
 * in synchronous and asynchronous pairs; with its partial counterpart it forms the contract
 * InventoryAppService implements.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO.ControlModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.ControlModule.Services
{
    public partial interface IInventoryAppService
    {
        InventoryDTO FindInventory(Guid inventoryId, ServiceHeader serviceHeader);

        Task<InventoryDTO> FindInventoryAsync(Guid inventoryId, ServiceHeader serviceHeader);

        /// <summary>
        /// Implemented as the first of the records that FindInventoryByItemRegisterIdAsync returns,
        /// or null when there are none.
        /// </summary>
        Task<InventoryDTO> FindInventoryItemAsync(Guid itemRegisterId, ServiceHeader serviceHeader);

        Task<List<InventoryDTO>> FindInventoryByItemRegisterIdAsync(Guid itemRegisterId, ServiceHeader serviceHeader);

        bool UpdateInventory(InventoryDTO inventoryDTO, ServiceHeader serviceHeader);

        Task<bool> UpdateInventoryAsync(InventoryDTO inventoryDTO, ServiceHeader serviceHeader);
    }
}
