/*
 * Declares operations to add, update, list, page through and fetch duty stations as DutyStationDTO
 * objects. Both Task-based and synchronous forms are offered.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.RegistryModule;

using Infrastructure.Crosscutting.Framework.Utils;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    public interface IDutyStationAppService
    {
        Task<DutyStationDTO> AddNewDutyStationAsync(DutyStationDTO dutyStationDTO, ServiceHeader serviceHeader);

        Task<bool> UpdateDutyStationAsync(DutyStationDTO dutyStationDTO, ServiceHeader serviceHeader);

        Task<List<DutyStationDTO>> FindDutyStationsAsync(ServiceHeader serviceHeader);

        /// <summary>
        /// The ServiceHeader comes first here because C# requires optional parameters to come last.
        /// The updateDepth flag defaults to false and traverseTree defaults to true.
        /// </summary>
        List<DutyStationDTO> FindDutyStations(ServiceHeader serviceHeader, bool updateDepth = false, bool traverseTree = true);

        Task<PageCollectionInfo<DutyStationDTO>> FindDutyStationsAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes the same updateDepth and traverseTree flags without defaults, along with a text
        /// filter and paging, and returns a PageCollectionInfo directly rather than a Task.
        /// </summary>
        PageCollectionInfo<DutyStationDTO> FindDutyStationsAsync(string text, int pageIndex, int pageSize, bool updateDepth, bool traverseTree, ServiceHeader serviceHeader);

        DutyStationDTO FindDutyStation(Guid dutyStationId, ServiceHeader serviceHeader);
    }
}
