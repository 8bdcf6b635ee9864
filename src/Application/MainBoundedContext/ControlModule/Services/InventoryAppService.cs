/*
 * Reads and updates inventory records by record Id or item register Id, each inside a read-only or
 * write DbContextScope. The work is synchronous; the Async members wrap the synchronous result in
 * an already finished Task, so they block the caller as the synchronous ones do.
 * FindInventoryItemAsync builds on the list lookup by item register.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO.ControlModule;
using Domain.MainBoundedContext.ControlModule.Aggregates.InventoryAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.ControlModule.Services
{
    /// <summary>
    /// The stock held of each registered item.
    /// </summary>
    public partial class InventoryAppService : IInventoryAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<Inventory> _inventoryRepository;

        public InventoryAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<Inventory> inventoryRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (inventoryRepository == null)
                throw new ArgumentNullException("inventoryRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _inventoryRepository = inventoryRepository;
        }

        #region IInventoryAppService Members

        /// <summary>
        /// The repository is asked for the DTO type directly, so no separate projection step
        /// follows.
        /// </summary>
        public InventoryDTO FindInventory(Guid inventoryId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _inventoryRepository.Get<InventoryDTO>(inventoryId, serviceHeader);
            }
        }

        public Task<InventoryDTO> FindInventoryAsync(Guid inventoryId, ServiceHeader serviceHeader)
        {
            return Task.FromResult(FindInventory(inventoryId, serviceHeader));
        }

        public async Task<InventoryDTO> FindInventoryItemAsync(Guid itemRegisterId, ServiceHeader serviceHeader)
        {
            var inventoryDTOs = await FindInventoryByItemRegisterIdAsync(itemRegisterId, serviceHeader);

            // Takes the first match in the order the repository returns; e.g. two records for one
            // item yield the first, none yields null.
            return inventoryDTOs.Count > 0 ? inventoryDTOs[0] : null;
        }

        public Task<List<InventoryDTO>> FindInventoryByItemRegisterIdAsync(Guid itemRegisterId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // AllMatching runs synchronously here, so the list is complete before the
                // read-only scope is disposed at the end of the block.
                return Task.FromResult(_inventoryRepository.AllMatching<InventoryDTO>(new DirectSpecification<Inventory>(x => x.ItemRegisterId == itemRegisterId), serviceHeader));
            }
        }

        public bool UpdateInventory(InventoryDTO inventoryDTO, ServiceHeader serviceHeader)
        {
            if (inventoryDTO == null)
                return false;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var inventory = _inventoryRepository.Get(inventoryDTO.Id, serviceHeader);

                if (inventory == null)
                    return false;

                // Only quantity and remarks come from the DTO; item, supplier, model and unit
                // price keep their stored values.
                inventory.Quantity = inventoryDTO.Quantity;
                inventory.Remarks = inventoryDTO.Remarks;

                // True only when the save reports at least one change, so false both for an
                // unknown Id and when the save reports 0.
                return scope.SaveChanges(serviceHeader) > 0;
            }
        }

        public Task<bool> UpdateInventoryAsync(InventoryDTO inventoryDTO, ServiceHeader serviceHeader)
        {
            return Task.FromResult(UpdateInventory(inventoryDTO, serviceHeader));
        }

        #endregion
    }
}
