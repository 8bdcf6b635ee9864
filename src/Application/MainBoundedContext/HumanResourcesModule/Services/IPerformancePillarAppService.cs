/*
 * Declares the asynchronous application-service contract for performance pillars, covering
 * creation, update and three kinds of lookup. Each exchanges PerformancePillarDTO objects and
 * takes a ServiceHeader.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.HumanResourcesModule.Services
{
    public interface IPerformancePillarAppService
    {
        Task<PerformancePillarDTO> AddNewPerformancePillarAsync(PerformancePillarDTO performancePillarDTO, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);

        Task<bool> UpdatePerformancePillarAsync(PerformancePillarDTO performancePillarDTO, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);

        Task<List<PerformancePillarDTO>> FindPerformancePillarsAsync(Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);

        /// <summary>
        /// The two FindPerformancePillarsAsync overloads differ by their parameters. With only the
        /// header, the method returns the full List. With text and paging, it returns a single
        /// PageCollectionInfo page.
        /// </summary>
        Task<PageCollectionInfo<PerformancePillarDTO>> FindPerformancePillarsAsync(string text, int pageIndex, int pageSize, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);

        Task<PerformancePillarDTO> FindPerformancePillarAsync(Guid performancePillarId, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);
    }
}
