/*
 * Declares the asynchronous contract for tickets: adding, updating, finding and resolving them.
 * Every method returns a Task and takes a ServiceHeader last.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.MessagingModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.MessagingModule.Services
{
    public interface ITicketAppService
    {
        Task<TicketDTO> AddNewTicketAsync(TicketDTO ticketDTO, ServiceHeader serviceHeader);
        Task<bool> UpdateTicketAsync(TicketDTO ticketDTO, ServiceHeader serviceHeader);
        Task<List<TicketDTO>> FindTicketsAsync(ServiceHeader serviceHeader);
        Task<PageCollectionInfo<TicketDTO>> FindTicketsAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);
        /// <summary>
        /// Narrows by int category and status, a date range and text before paging.
        /// </summary>
        Task<PageCollectionInfo<TicketDTO>> FindTicketsAsync(int category, int status, DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<TicketDTO> FindTicketAsync(Guid ticketId, ServiceHeader serviceHeader);
        /// <summary>
        /// Resolves a ticket from its DTO together with an int resolveOption, and returns a bool.
        /// </summary>
        Task<bool> ResolveTicketAsync(TicketDTO ticketDTO, int resolveOption, ServiceHeader serviceHeader);
    }
}
