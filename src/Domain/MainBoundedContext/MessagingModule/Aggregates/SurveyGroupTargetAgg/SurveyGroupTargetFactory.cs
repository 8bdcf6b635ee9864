/*
 * Builds a target row tying a survey group id to an identifier string, then gives it a new
 * identity; neither argument is checked here.
 */
using System;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.SurveyGroupTargetAgg
{
    public static class SurveyGroupTargetFactory
    {
        public static SurveyGroupTarget CreateSurveyGroupTarget(Guid surveyGroupId, string targetIdentifier)
        {
            var surveyGroupTarget = new SurveyGroupTarget
            {
                SurveyGroupId = surveyGroupId,
                TargetIdentifier = targetIdentifier
            };

            surveyGroupTarget.GenerateNewIdentity();

            return surveyGroupTarget;
        }
    }
}
