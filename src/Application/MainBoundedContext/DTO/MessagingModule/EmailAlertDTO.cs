/*
 * Carries one e-mail alert: optional customer, sender, recipients and copies, subject and body
 * with an HTML flag, a byte DLR status, reference, origin, catalyst, priority, retry count,
 * security-critical flag, attachments and creation date.
 */
using System;

namespace Application.MainBoundedContext.DTO.MessagingModule
{
    public class EmailAlertDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid? CustomerId { get; set; }

        public string MailMessageFrom { get; set; }

        public string MailMessageTo { get; set; }

        /// <summary>
        /// MailMessageTo, MailMessageCC and MailMessageAttachments are single strings, so any list
        /// of addresses or files has to be encoded in that one value.
        /// </summary>
        public string MailMessageCC { get; set; }

        public string MailMessageSubject { get; set; }

        public string MailMessageBody { get; set; }

        public bool MailMessageIsBodyHtml { get; set; }

        public byte MailMessageDLRStatus { get; set; }

        public string MailMessageReference { get; set; }

        public int MailMessageOrigin { get; set; }

        public string MailMessageCatalyst { get; set; }

        public int MailMessagePriority { get; set; }

        public int MailMessageSendRetry { get; set; }

        public bool MailMessageSecurityCritical { get; set; }

        public string MailMessageAttachments { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
