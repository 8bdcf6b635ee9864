/*
 * Links a message group, by its id, to one target identifier string.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.MessageGroupTargetAgg
{
    public class MessageGroupTarget : Entity
    {
        public Guid MessageGroupId { get; set; }

        public string TargetIdentifier { get; set; }
    }
}
