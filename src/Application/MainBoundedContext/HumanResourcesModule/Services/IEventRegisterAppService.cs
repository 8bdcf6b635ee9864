/*
 * Declares the asynchronous contract for event register records: add, update, fetch one by id, and
 * list all of them, a page, or a page narrowed by date range, text and a numeric filter. Each call
 * carries a ServiceHeader.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.HumanResourcesModule.Services
{
    public interface IEventRegisterAppService
    {
        Task<EventRegisterDTO> AddEventRegisterAsync(EventRegisterDTO eventRegisterDTO, ServiceHeader serviceHeader);

        Task<bool> UpdateEventRegisterAsync(EventRegisterDTO eventRegisterDTO, ServiceHeader serviceHeader);

        Task<EventRegisterDTO> FindEventRegisterAsync(Guid eventRegisterId, ServiceHeader serviceHeader);

        Task<List<EventRegisterDTO>> FindEventsRegisterAsync(ServiceHeader serviceHeader);

        /// <summary>
        /// pageIndex and pageSize select the page, and the result wraps it in PageCollectionInfo.
        /// </summary>
        Task<PageCollectionInfo<EventRegisterDTO>> FindEventsRegisterAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<EventRegisterDTO>> FindEventsRegisterAsync(DateTime startDate, DateTime endDate, string text, int eventRegisterFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);
    }
}
