/*
 * Carries a message group: its description, its target and membership status as integer codes, and
 * who created it and when.
 */
using System;

namespace Application.MainBoundedContext.DTO.MessagingModule
{
    public class MessageGroupDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string Description { get; set; }

        public int Target { get; set; }

        public int MembershipStatus { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
