/*
 * Creates a delinquency status query with a new identity and the request inputs. Status,
 * TransactionId and all response fields stay at their defaults, so Status starts at 0.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.DelinquencyStatusQueryAgg
{
    public static class DelinquencyStatusQueryFactory
    {
        public static DelinquencyStatusQuery CreateDelinquencyStatusQuery(byte type, byte identityType, string identityNumber, decimal loanAmount)
        {
            var delinquencyStatusQuery = new DelinquencyStatusQuery();

            delinquencyStatusQuery.GenerateNewIdentity();

            delinquencyStatusQuery.Type = type;

            delinquencyStatusQuery.IdentityType = identityType;

            delinquencyStatusQuery.IdentityNumber = identityNumber;

            // LoanAmount is stored as given, with no range check here.
            delinquencyStatusQuery.LoanAmount = loanAmount;

            return delinquencyStatusQuery;
        }
    }
}
