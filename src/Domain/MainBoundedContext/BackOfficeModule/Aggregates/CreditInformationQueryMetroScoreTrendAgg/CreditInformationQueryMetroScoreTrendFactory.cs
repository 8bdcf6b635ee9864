/*
 * Creates one trend point with a fresh identity, then copies the query id, score, month, PPI and
 * rank into it. Score and PPI stay as the strings passed in, since nothing parses or checks them,
 * and a null month is kept as null.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditInformationQueryMetroScoreTrendAgg
{
    public static class CreditInformationQueryMetroScoreTrendFactory
    {
        public static CreditInformationQueryMetroScoreTrend CreateCreditInformationQueryMetroScoreTrend(Guid creditInformationQueryId, string creditScore, DateTime? month, string pPI, int pPIRank)
        {
            var creditInformationQueryMetroScoreTrend = new CreditInformationQueryMetroScoreTrend();

            creditInformationQueryMetroScoreTrend.GenerateNewIdentity();

            creditInformationQueryMetroScoreTrend.CreditInformationQueryId = creditInformationQueryId;

            creditInformationQueryMetroScoreTrend.CreditScore = creditScore;

            creditInformationQueryMetroScoreTrend.Month = month;

            creditInformationQueryMetroScoreTrend.PPI = pPI;

            creditInformationQueryMetroScoreTrend.PPIRank = pPIRank;

            return creditInformationQueryMetroScoreTrend;
        }
    }
}
