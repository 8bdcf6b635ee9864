/*
 * Creates a survey entry for the given survey id with its description and lock flag, then gives it
 * a new identity.
 */
using System;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.SurveyEntryAgg
{
    public static class SurveyEntryFactory
    {
        public static SurveyEntry CreateSurveyEntry(Guid surveyId, string description, bool isLocked)
        {
            var surveyEntry = new SurveyEntry
            {
                SurveyId = surveyId,
                Description = description,
                IsLocked = isLocked
            };

            surveyEntry.GenerateNewIdentity();

            return surveyEntry;
        }
    }
}
