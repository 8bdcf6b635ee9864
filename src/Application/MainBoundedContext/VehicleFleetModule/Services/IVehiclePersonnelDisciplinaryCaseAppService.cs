/*
 * Declares the WCF contract for disciplinary cases against vehicle personnel: add, update, find by
 * id, and four paged or unpaged searches sharing the name
 * FindVehiclePersonnelDisciplinaryCasesAsync. Each overload after the first is published under its
 * own operation name, and every operation returns a Task.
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
    public interface IVehiclePersonnelDisciplinaryCaseAppService
    {
        [OperationContract]
        Task<VehiclePersonnelDisciplinaryCaseDTO> AddNewVehiclePersonnelDisciplinaryCaseAsync(VehiclePersonnelDisciplinaryCaseDTO vehiclePersonnelDisciplinaryCaseDTO, ServiceHeader serviceHeader);

        [OperationContract]
        Task<bool> UpdateVehiclePersonnelDisciplinaryCaseAsync(VehiclePersonnelDisciplinaryCaseDTO vehiclePersonnelDisciplinaryCaseDTO, ServiceHeader serviceHeader);

        [OperationContract]
        Task<List<VehiclePersonnelDisciplinaryCaseDTO>> FindVehiclePersonnelDisciplinaryCasesAsync(ServiceHeader serviceHeader);

        [OperationContract(Name = "FindVehiclePersonnelDisciplinaryCasesInPage")]
        Task<PageCollectionInfo<VehiclePersonnelDisciplinaryCaseDTO>> FindVehiclePersonnelDisciplinaryCasesAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        [OperationContract(Name = "FindVehiclePersonnelDisciplinaryCasesByFilterInPage")]
        Task<PageCollectionInfo<VehiclePersonnelDisciplinaryCaseDTO>> FindVehiclePersonnelDisciplinaryCasesAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Narrows the text-filtered page to the cases of one vehicle personnel record, identified
        /// by vehiclePersonnelId. The Guid first parameter already sets it apart from the
        /// string-first overload in C#, but it still needs its own Name because WCF matches
        /// operations by name, not by signature.
        /// </summary>
        [OperationContract(Name = "FindVehiclePersonnelDisciplinaryCasesByVehiclePersonnelIdAndFilterInPage")]
        Task<PageCollectionInfo<VehiclePersonnelDisciplinaryCaseDTO>> FindVehiclePersonnelDisciplinaryCasesAsync(Guid vehiclePersonnelId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        [OperationContract]
        Task<VehiclePersonnelDisciplinaryCaseDTO> FindVehiclePersonnelDisciplinaryCaseAsync(Guid vehiclePersonnelDisciplinaryCaseId, ServiceHeader serviceHeader);
    }
}
