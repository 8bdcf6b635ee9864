/*
 * Contract for creating email alerts from a list of bulk message batch entries, reporting success
 * as a bool.
 */
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.MessagingModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.MessagingModule.Services
{
    public interface IEmailAlertAppService
    {
        bool AddNewEmailAlerts(List<BulkMessageBatchEntryDTO> bulkMessageBatchEntryDTOs, ServiceHeader serviceHeader);
    }
}
