/*
 * Creates a survey group from a description and two integer codes, copied as given, then gives it
 * a new identity; no creation date is set here.
 */
namespace Domain.MainBoundedContext.MessagingModule.Aggregates.SurveyGroupAgg
{
    public static class SurveyGroupFactory
    {
        public static SurveyGroup CreateSurveyGroup(string description, int target, int membershipStatus)
        {
            var surveyGroup = new SurveyGroup
            {
                Description = description,
                Target = target,
                MembershipStatus = membershipStatus
            };

            surveyGroup.GenerateNewIdentity();

            return surveyGroup;
        }
    }
}
