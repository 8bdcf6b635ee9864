/*
 * Declares the WCF contract for vehicle personnel in the same shape as the other vehicle-fleet
 * contracts: add returning the DTO, update returning a bool, a lookup by id, and three
 * FindVehiclePersonnelsAsync overloads for the whole list, a page, and a text-filtered page. Each
 * operation returns a Task.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.VehicleFleetModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.VehicleFleetModule.Services
{
    [ServiceContract]
    public interface IVehiclePersonnelAppService
    {
        [OperationContract]
        Task<VehiclePersonnelDTO> AddNewVehiclePersonnelAsync(VehiclePersonnelDTO vehiclePersonnelDTO, ServiceHeader serviceHeader);

        [OperationContract]
        Task<bool> UpdateVehiclePersonnelAsync(VehiclePersonnelDTO vehiclePersonnelDTO, ServiceHeader serviceHeader);

        [OperationContract]
        Task<List<VehiclePersonnelDTO>> FindVehiclePersonnelsAsync(ServiceHeader serviceHeader);

        /// <summary>
        /// pageIndex and pageSize are plain ints; the contract sets no range for them.
        /// </summary>
        [OperationContract(Name = "FindVehiclePersonnelsInPage")]
        Task<PageCollectionInfo<VehiclePersonnelDTO>> FindVehiclePersonnelsAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        [OperationContract(Name = "FindVehiclePersonnelsByFilterInPage")]
        Task<PageCollectionInfo<VehiclePersonnelDTO>> FindVehiclePersonnelsAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        [OperationContract]
        Task<VehiclePersonnelDTO> FindVehiclePersonnelAsync(Guid vehiclePersonnelId, ServiceHeader serviceHeader);

    }
}
