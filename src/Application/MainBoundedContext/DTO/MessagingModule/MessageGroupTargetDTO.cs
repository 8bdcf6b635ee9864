/*
 * Links one target identifier to a message group through MessageGroupId, and records when the link
 * was created.
 */
using System;

namespace Application.MainBoundedContext.DTO.MessagingModule
{
    public class MessageGroupTargetDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid MessageGroupId { get; set; }

        public string TargetIdentifier { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
