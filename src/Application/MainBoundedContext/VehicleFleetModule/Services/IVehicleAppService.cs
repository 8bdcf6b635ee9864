/*
 * Declares the WCF contract for vehicles and their vehicle products: adding and updating vehicles
 * with or without a product list, several ways to find vehicles and products, and adding or
 * updating individual products. Most operations return Task, so callers await them. Overloads that
 * share a method name are kept apart by distinct OperationContract names.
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
    public interface IVehicleAppService
    {
        [OperationContract]
        Task<VehicleDTO> AddNewVehicleAsync(VehicleDTO vehicleDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// With products, the add operation returns only a bool instead of the new VehicleDTO
        /// returned by the single-argument overload.
        /// </summary>
        [OperationContract(Name = "AddNewVehicleWithProducts")]
        Task<bool> AddNewVehicleAsync(VehicleDTO vehicleDTO, List<VehicleProductDTO> vehicleProductDTOs, ServiceHeader serviceHeader);

        [OperationContract]
        Task<bool> UpdateVehicleAsync(VehicleDTO vehicleDTO, ServiceHeader serviceHeader);

        [OperationContract(Name = "UpdateVehicleWithProducts")]
        Task<bool> UpdateVehicleAsync(VehicleDTO vehicleDTO, List<VehicleProductDTO> vehicleProductDTOs, ServiceHeader serviceHeader);

        [OperationContract]
        Task<List<VehicleDTO>> FindVehiclesAsync(ServiceHeader serviceHeader);

        [OperationContract(Name = "FindVehiclesInPage")]
        Task<PageCollectionInfo<VehicleDTO>> FindVehiclesAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        [OperationContract(Name = "FindVehiclesByFilterInPage")]
        Task<PageCollectionInfo<VehicleDTO>> FindVehiclesAsync(string text, int vehicleFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        [OperationContract]
        Task<VehicleDTO> FindVehicleAsync(Guid vehicleId, ServiceHeader serviceHeader);

        [OperationContract]
        Task<List<VehicleProductDTO>> FindVehicleProductsAsync(Guid vehicleId, ServiceHeader serviceHeader);

        [OperationContract]
        Task<List<VehicleProductDTO>> FindLockedVehicleProductsAsync(Guid vehicleId, ServiceHeader serviceHeader);

        [OperationContract]
        Task<VehicleProductDTO> FindVehicleProductAsync(Guid vehicleProductId, ServiceHeader serviceHeader);

        /// <summary>
        /// Looks products up by registration number rather than vehicle id; its own operation name
        /// keeps it distinct from the Guid overload above.
        /// </summary>
        [OperationContract(Name = "FindVehicleProductsByRegistrationNumber")]
        Task<List<VehicleProductDTO>> FindVehicleProductsAsync(string registrationNumber, ServiceHeader serviceHeader);

        /// <summary>
        /// FindVehicleProducts and FindCachedVehicleProducts carry no OperationContract, so WCF
        /// leaves them out of the service contract and only in-process callers holding the
        /// interface can use them.
        /// </summary>
        List<VehicleProductDTO> FindVehicleProducts(Guid vehicleId, ServiceHeader serviceHeader);

        List<VehicleProductDTO> FindCachedVehicleProducts(Guid vehicleId, ServiceHeader serviceHeader);

        [OperationContract]
        Task<bool> UpdateVehicleProductsAsync(Guid vehicleId, List<VehicleProductDTO> vehicleProductDTOs, ServiceHeader serviceHeader);

        /// <summary>
        /// Returns the VehicleProductDTO directly rather than a Task, as does the paged lookup at
        /// the end, so callers receive the result synchronously.
        /// </summary>
        [OperationContract]
        VehicleProductDTO AddVehicleProductAsync(VehicleProductDTO vehicleProductDTO, ServiceHeader serviceHeader);

        [OperationContract]
        Task<bool> UpdateVehicleProductAsync(VehicleProductDTO vehicleProductDTO, ServiceHeader serviceHeader);

        [OperationContract]
        PageCollectionInfo<VehicleProductDTO> FindVehicleProductsByVehicleIdAndFilterInPageAsync(Guid vehicleTd, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
    }
}
