/*
 * A survey group entity: a description plus integer Target and MembershipStatus codes.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.SurveyGroupAgg
{
    public class SurveyGroup : Entity
    {
        public string Description { get; set; }

        public int Target { get; set; }

        public int MembershipStatus { get; set; }
    }
}
