/*
 * A message group entity: a description plus integer Target and MembershipStatus codes.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.MessageGroupAgg
{
    public class MessageGroup : Entity
    {
        public string Description { get; set; }

        public int Target { get; set; }

        public int MembershipStatus { get; set; }
    }
}
