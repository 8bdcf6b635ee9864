/*
 * Carries one text message. It holds an optional customer and branch, the recipient and body, and
 * delivery status, origin, priority and category as integer codes. It also has a security-critical
 * flag and creation details.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.MessagingModule
{
    public class TextAlertDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        /// <summary>
        /// CustomerId and BranchId are nullable, so an alert need not belong to a customer or a
        /// branch.
        /// </summary>
        public Guid? CustomerId { get; set; }

        public Guid? BranchId { get; set; }

        public string TextMessageRecipient { get; set; }

        public string TextMessageBody { get; set; }

        public string TextMessageCatalyst { get; set; }

        public int TextMessageDLRStatus { get; set; }

        public int TextMessageOrigin { get; set; }

        public int TextMessagePriority { get; set; }

        public int TextMessageCategory { get; set; }

        public bool TextMessageSecurityCritical { get; set; }

        public int MessageCategory { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
