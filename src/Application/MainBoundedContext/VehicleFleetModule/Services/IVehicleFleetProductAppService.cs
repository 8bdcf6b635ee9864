/*
 * Declares the WCF contract for vehicle fleet products: add, update, fetch by id, and three
 * lookups sharing the name FindVehicleFleetProductsAsync that return the full list, one page, or
 * one text-filtered page. All operations return Task. The paged overloads are published under
 * their own operation names because WCF rejects duplicate names.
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
    public interface IVehicleFleetProductAppService
    {
        [OperationContract]
        Task<VehicleFleetProductDTO> AddNewVehicleFleetProductAsync(VehicleFleetProductDTO vehicleFleetProductDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Update reports only a bool, while add returns the resulting DTO.
        /// </summary>
        [OperationContract]
        Task<bool> UpdateVehicleFleetProductAsync(VehicleFleetProductDTO vehicleFleetProductDTO, ServiceHeader serviceHeader);

        [OperationContract]
        Task<List<VehicleFleetProductDTO>> FindVehicleFleetProductsAsync(ServiceHeader serviceHeader);

        [OperationContract(Name = "FindVehicleFleetProductsInPage")]
        Task<PageCollectionInfo<VehicleFleetProductDTO>> FindVehicleFleetProductsAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        [OperationContract(Name = "FindVehicleFleetProductsByFilterInPage")]
        Task<PageCollectionInfo<VehicleFleetProductDTO>> FindVehicleFleetProductsAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        [OperationContract]
        Task<VehicleFleetProductDTO> FindVehicleFleetProductAsync(Guid vehicleFleetProductId, ServiceHeader serviceHeader);
    }
}
