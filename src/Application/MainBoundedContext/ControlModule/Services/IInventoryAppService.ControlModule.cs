/*
 * Declares the asynchronous add of a first inventory record, the part of the inventory service
 * contract kept in this partial interface.
 */
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO.ControlModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.ControlModule.Services
{
    public partial interface IInventoryAppService
    {
        Task<InventoryDTO> AddNewInventoryAsync(InventoryDTO inventoryDTO, ServiceHeader serviceHeader);
    }
}
