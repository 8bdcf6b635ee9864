using System;

namespace Application.MainBoundedContext.DTO.MessagingModule
{
    /// <summary>
    /// A text message to the customers of message groups: Recipients holds the groups' ids separated by commas.
    /// </summary>
    public class GroupTextAlertDTO : BindingModelBase
    {
        public Guid BranchId { get; set; }

        public string Recipients { get; set; }

        public string RecipientDescriptions { get; set; }

        public string TextMessageBody { get; set; }
    }
}
