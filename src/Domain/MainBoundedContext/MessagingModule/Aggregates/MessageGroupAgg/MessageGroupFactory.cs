/*
 * Creates a message group from a description and two integer codes, copied as given, then gives it
 * a new identity; no creation date is set here.
 */
namespace Domain.MainBoundedContext.MessagingModule.Aggregates.MessageGroupAgg
{
    public static class MessageGroupFactory
    {
        public static MessageGroup CreateMessageGroup(string description, int target, int membershipStatus)
        {
            var messageGroup = new MessageGroup
            {
                Description = description,
                Target = target,
                MembershipStatus = membershipStatus
            };

            messageGroup.GenerateNewIdentity();

            return messageGroup;
        }
    }
}
