/*
 * Declares the asynchronous contract for managing temporary employees through TemporaryEmployeeDTO
 * objects, with a ServiceHeader on every call. Creation hands back a DTO, while an update reports
 * only success as a bool.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.HumanResourcesModule.Services
{
    public interface ITemporaryEmployeeAppService
    {
        Task<TemporaryEmployeeDTO> AddNewTemporaryEmployeeAsync(TemporaryEmployeeDTO temporaryEmployeeDTO, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);

        Task<bool> UpdateTemporaryEmployeeAsync(TemporaryEmployeeDTO temporaryEmployeeDTO, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);

        Task<List<TemporaryEmployeeDTO>> FindTemporaryEmployeesAsync(Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);

        /// <summary>
        /// The paged search takes an int temporaryEmployeeFilter alongside the free text; pageIndex
        /// and pageSize then choose which page of results comes back in PageCollectionInfo.
        /// </summary>
        Task<PageCollectionInfo<TemporaryEmployeeDTO>> FindTemporaryEmployeesAsync(string text, int temporaryEmployeeFilter, int pageIndex, int pageSize, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);

        Task<TemporaryEmployeeDTO> FindTemporaryEmployeeAsync(Guid temporaryEmployeeId, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);
    }
}
