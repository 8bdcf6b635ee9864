/*
 * Declares the contract the application layer uses for performance measures, exchanging
 * PerformanceMeasureDTO objects rather than domain entities. Every operation is asynchronous and
 * takes a ServiceHeader as its last argument, so callers need one for each call.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.HumanResourcesModule.Services
{
    public interface IPerformanceMeasureAppService
    {
        Task<PerformanceMeasureDTO> AddNewPerformanceMeasureAsync(PerformanceMeasureDTO performanceMeasureDTO, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);

        Task<bool> UpdatePerformanceMeasureAsync(PerformanceMeasureDTO performanceMeasureDTO, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);

        Task<List<PerformanceMeasureDTO>> FindPerformanceMeasuresAsync(Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);

        /// <summary>
        /// Paged overload: text narrows the search while pageIndex and pageSize pick the slice, and
        /// the result comes back wrapped in PageCollectionInfo rather than as a plain list.
        /// </summary>
        Task<PageCollectionInfo<PerformanceMeasureDTO>> FindPerformanceMeasuresAsync(string text, int pageIndex, int pageSize, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);

        /// <summary>
        /// Looks up by two Guids together, appraisal period and employee, and returns a list
        /// because the pair can match several measures.
        /// </summary>
        Task<List<PerformanceMeasureDTO>> FindPerformanceMeasuresByEmployeeAppraisalPeriodIdAndEmployeeIdAsync(Guid employeeAppraisalPeriodId, Guid employeeId, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);

        Task<PerformanceMeasureDTO> FindPerformanceMeasureAsync(Guid performanceMeasureId, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);
    }
}
