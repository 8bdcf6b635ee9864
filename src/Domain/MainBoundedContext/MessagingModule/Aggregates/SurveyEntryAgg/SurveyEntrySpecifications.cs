/*
 * Filters survey entries to one survey; FullText adds a case-insensitive description match on top,
 * and blank text leaves the survey filter alone.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.SurveyEntryAgg
{
    public static class SurveyEntrySpecifications
    {
        public static Specification<SurveyEntry> SurveyId(Guid surveyId)
        {
            return new DirectSpecification<SurveyEntry>(e => e.SurveyId == surveyId);
        }

        public static Specification<SurveyEntry> FullText(Guid surveyId, string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return SurveyId(surveyId);

            text = text.Trim().ToLower();

            // Both branches start from SurveyId, so the survey condition applies in every case.
            return SurveyId(surveyId) & new DirectSpecification<SurveyEntry>(e => e.Description.ToLower().Contains(text));
        }
    }
}
