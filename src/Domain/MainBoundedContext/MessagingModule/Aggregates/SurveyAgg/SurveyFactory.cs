/*
 * Creates a survey from its texts and end date, copied as given, and gives it a new identity;
 * CreatedDate is not set here.
 */
using System;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.SurveyAgg
{
    public static class SurveyFactory
    {
        public static Survey CreateSurvey(string description, string entryQuestion, string entryAnswer, string closingRemark, DateTime endDate)
        {
            var survey = new Survey
            {
                Description = description,
                EntryQuestion = entryQuestion,
                EntryAnswer = entryAnswer,
                ClosingRemark = closingRemark,
                EndDate = endDate
            };

            survey.GenerateNewIdentity();

            return survey;
        }
    }
}
