/*
 * Builds a target row tying a message group id to an identifier string, then gives it a new
 * identity; neither argument is checked here.
 */
using System;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.MessageGroupTargetAgg
{
    public static class MessageGroupTargetFactory
    {
        public static MessageGroupTarget CreateMessageGroupTarget(Guid messageGroupId, string targetIdentifier)
        {
            var messageGroupTarget = new MessageGroupTarget
            {
                MessageGroupId = messageGroupId,
                TargetIdentifier = targetIdentifier
            };

            messageGroupTarget.GenerateNewIdentity();

            return messageGroupTarget;
        }
    }
}
