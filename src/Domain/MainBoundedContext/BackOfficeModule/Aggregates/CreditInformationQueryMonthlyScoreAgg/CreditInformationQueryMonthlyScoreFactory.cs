/*
 * Creates a score row with a fresh identity and the given query id, score and month; none of them
 * is validated.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditInformationQueryMonthlyScoreAgg
{
    public static class CreditInformationQueryMonthlyScoreFactory
    {
        public static CreditInformationQueryMonthlyScore CreateCreditInformationQueryMonthlyScore(Guid creditInformationQueryId, string creditScore, DateTime? month)
        {
            var creditInformationQueryMonthlyScore = new CreditInformationQueryMonthlyScore();

            // The identity is generated before the fields are set, so the returned row already has
            // its own key.
            creditInformationQueryMonthlyScore.GenerateNewIdentity();

            creditInformationQueryMonthlyScore.CreditInformationQueryId = creditInformationQueryId;

            creditInformationQueryMonthlyScore.CreditScore = creditScore;

            creditInformationQueryMonthlyScore.Month = month;

            return creditInformationQueryMonthlyScore;
        }
    }
}
