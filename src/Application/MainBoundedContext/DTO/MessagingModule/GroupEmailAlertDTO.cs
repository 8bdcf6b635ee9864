using System;

namespace Application.MainBoundedContext.DTO.MessagingModule
{
    /// <summary>
    /// An e-mail to the customers of message groups: Recipients holds the groups' ids separated by commas.
    /// </summary>
    public class GroupEmailAlertDTO : BindingModelBase
    {
        public Guid BranchId { get; set; }

        public string Recipients { get; set; }

        public string RecipientDescriptions { get; set; }

        public string MailMessageSubject { get; set; }

        public string MailMessageBody { get; set; }
    }
}
