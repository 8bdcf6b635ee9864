using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.DTO.MessagingModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.MessagingModule.Services
{
    public static class TextAlertAppServiceExtensions
    {
        /// <summary>
        /// Queues a text alert, pending delivery, to each entry of a bulk message batch that has a mobile line, carrying
        /// the batch's body, branch and priority.
        /// </summary>
        public static bool AddNewTextAlerts(this ITextAlertAppService textAlertAppService, List<BulkMessageBatchEntryDTO> bulkMessageBatchEntryDTOs, ServiceHeader serviceHeader)
        {
            if (bulkMessageBatchEntryDTOs == null)
                return false;

            return textAlertAppService.AddNewTextAlerts(bulkMessageBatchEntryDTOs.Where(x => !string.IsNullOrWhiteSpace(x.AddressMobileLine)).Select(x => new TextAlertDTO
            {
                CustomerId = x.CustomerId,
                BranchId = x.BulkMessageBatchBranchId,
                TextMessageRecipient = x.AddressMobileLine.Trim(),
                TextMessageBody = x.BulkMessageBatchMessageBody,
                TextMessageCatalyst = EnumHelper.GetDescription(BulkMessageType.Text),
                TextMessageDLRStatus = (int)DLRStatus.Pending,
                TextMessagePriority = x.BulkMessageBatchPriority,
                TextMessageCategory = (int)TextMessageCategory.BroadCast
            }).ToList(), serviceHeader);
        }
    }
}
