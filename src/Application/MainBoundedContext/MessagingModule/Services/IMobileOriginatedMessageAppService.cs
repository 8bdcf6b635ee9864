/*
 * Declares the asynchronous contract for adding, updating and looking up mobile originated
 * messages as MobileOriginatedMessageDTO objects. Every method returns a Task and takes a
 * ServiceHeader as its last argument.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.MessagingModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.MessagingModule.Services
{
    public interface IMobileOriginatedMessageAppService
    {
        Task<MobileOriginatedMessageDTO> AddNewMobileOriginatedMessageAsync(MobileOriginatedMessageDTO mobileOriginatedMessageDTO, ServiceHeader serviceHeader);
        Task<bool> UpdateMobileOriginatedMessageAsync(MobileOriginatedMessageDTO mobileOriginatedMessageDTO, ServiceHeader serviceHeader);
        /// <summary>
        /// Searches within a start and end date and a text term, and returns the one page chosen by
        /// pageIndex and pageSize.
        /// </summary>
        Task<PageCollectionInfo<MobileOriginatedMessageDTO>> FindMobileOriginatedMessagesAsync(DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<MobileOriginatedMessageDTO> FindMobileOriginatedMessageAsync(Guid mobileOriginatedMessageId, ServiceHeader serviceHeader);
    }
}
