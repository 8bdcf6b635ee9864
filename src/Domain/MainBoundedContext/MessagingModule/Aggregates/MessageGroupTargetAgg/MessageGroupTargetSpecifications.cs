/*
 * One filter, matching each target whose MessageGroupId equals the given id, so it yields every
 * target of one group.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.MessageGroupTargetAgg
{
    public static class MessageGroupTargetSpecifications
    {
        public static Specification<MessageGroupTarget> MessageGroupTargetWithMessageGroupId(Guid messageGroupId)
        {
            return new DirectSpecification<MessageGroupTarget>(t => t.MessageGroupId == messageGroupId);
        }
    }
}
