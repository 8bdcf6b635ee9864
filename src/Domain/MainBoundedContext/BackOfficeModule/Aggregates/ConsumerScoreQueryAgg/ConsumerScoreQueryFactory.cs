/*
 * Creates a ConsumerScoreQuery with a new identity, status, identity type, identity number and
 * mobile score. Every other field, from transaction id to category, stays null or false.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.ConsumerScoreQueryAgg
{
    public static class ConsumerScoreQueryFactory
    {
        public static ConsumerScoreQuery CreateConsumerScoreQuery(byte status, byte identityType, string identityNumber, string mobileScore)
        {
            var consumerScoreQuery = new ConsumerScoreQuery();

            consumerScoreQuery.GenerateNewIdentity();

            consumerScoreQuery.Status = status;

            consumerScoreQuery.IdentityType = identityType;

            consumerScoreQuery.IdentityNumber = identityNumber;

            consumerScoreQuery.MobileScore = mobileScore;

            return consumerScoreQuery;
        }
    }
}
