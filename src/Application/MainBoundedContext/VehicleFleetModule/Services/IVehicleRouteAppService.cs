/*
 * Declares the WCF contract for vehicle routes: adding a route and getting the DTO back, updating
 * one with a bool result, finding one by id, and three FindVehicleRoutesAsync overloads for the
 * full list, a page, and a text-filtered page. Every operation returns a Task. The two paged
 * overloads carry distinct operation names so WCF can publish them alongside the unnamed list
 * overload.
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
    public interface IVehicleRouteAppService
    {
        [OperationContract]
        Task<VehicleRouteDTO> AddNewVehicleRouteAsync(VehicleRouteDTO vehicleRouteDTO, ServiceHeader serviceHeader);

        [OperationContract]
        Task<bool> UpdateVehicleRouteAsync(VehicleRouteDTO vehicleRouteDTO, ServiceHeader serviceHeader);

        [OperationContract]
        Task<List<VehicleRouteDTO>> FindVehicleRoutesAsync(ServiceHeader serviceHeader);

        [OperationContract(Name = "FindVehicleRoutesInPage")]
        Task<PageCollectionInfo<VehicleRouteDTO>> FindVehicleRoutesAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        [OperationContract(Name = "FindVehicleRoutesByFilterInPage")]
        Task<PageCollectionInfo<VehicleRouteDTO>> FindVehicleRoutesAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        [OperationContract]
        Task<VehicleRouteDTO> FindVehicleRouteAsync(Guid vehicleRouteId, ServiceHeader serviceHeader);

    }
}
