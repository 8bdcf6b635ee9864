/*
 * Creates and saves a new inventory record straight from a DTO, using the scope factory and
 * repository held by the other part of InventoryAppService.
 */
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO.ControlModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.ControlModule.Aggregates.InventoryAgg;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.ControlModule.Services
{
    /// <summary>
    /// Stocking of items that the stores services receive for the first time.
    /// </summary>
    public partial class InventoryAppService
    {
        public async Task<InventoryDTO> AddNewInventoryAsync(InventoryDTO inventoryDTO, ServiceHeader serviceHeader)
        {
            // A null DTO returns null; unlike the adds in the other services, no validation runs
            // on the DTO before it is saved.
            if (inventoryDTO == null)
                return null;

            using (var scope = _dbContextScopeFactory.Create())
            {
                // The entity is filled field by field rather than through a factory; the DTO's Id
                // is not copied.
                var inventory = new Inventory
                {
                    ItemRegisterId = inventoryDTO.ItemRegisterId,
                    SupplierId = inventoryDTO.SupplierId,
                    GoodsReceivedNoteItemId = inventoryDTO.GoodsReceivedNoteItemId,
                    Model = inventoryDTO.Model,
                    UnitPrice = inventoryDTO.UnitPrice,
                    Quantity = inventoryDTO.Quantity,
                    Remarks = inventoryDTO.Remarks
                };

                _inventoryRepository.Add(inventory, serviceHeader);

                // The DTO is returned only when the save reports more than 0 changes; otherwise
                // the caller gets null even though Add was called.
                return await scope.SaveChangesAsync(serviceHeader) > 0 ? inventory.ProjectedAs<InventoryDTO>() : null;
            }
        }
    }
}
