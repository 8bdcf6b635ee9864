/*
 * Declares the asynchronous application-service contract for performance objectives, passing
 * PerformanceObjectiveDTO objects in and out with a ServiceHeader on every call. Adding returns a
 * DTO but updating returns only a bool, so a caller that needs the stored state after an update
 * must call FindPerformanceObjectiveAsync again.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.HumanResourcesModule.Services
{
    public interface IPerformanceObjectiveAppService
    {
        Task<PerformanceObjectiveDTO> AddNewPerformanceObjectiveAsync(PerformanceObjectiveDTO performanceObjectiveDTO, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);

        Task<bool> UpdatePerformanceObjectiveAsync(PerformanceObjectiveDTO performanceObjectiveDTO, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);

        Task<List<PerformanceObjectiveDTO>> FindPerformanceObjectivesAsync(Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);

        /// <summary>
        /// This paged search puts an int performanceObjectiveFilter between the text and the paging
        /// arguments; the filter is a plain int, not an enum, so the type does not limit its
        /// values.
        /// </summary>
        Task<PageCollectionInfo<PerformanceObjectiveDTO>> FindPerformanceObjectivesAsync(string text, int performanceObjectiveFilter, int pageIndex, int pageSize, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);

        /// <summary>
        /// This overload is told apart by its leading Guid employeeId, which scopes the same paged
        /// text search to one employee.
        /// </summary>
        Task<PageCollectionInfo<PerformanceObjectiveDTO>> FindPerformanceObjectivesAsync(Guid employeeId, string text, int pageIndex, int pageSize, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);

        Task<PerformanceObjectiveDTO> FindPerformanceObjectiveAsync(Guid performanceObjectiveId, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);
    }
}
