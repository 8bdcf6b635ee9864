/*
 * Creates a new credit-information query from the request values alone. It gives the query a fresh
 * identity and copies the five arguments across. Every other field keeps its default until later
 * code fills it: Status is 0, HasError is false, strings are null and counters are zero.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditInformationQueryAgg
{
    public static class CreditInformationQueryFactory
    {
        public static CreditInformationQuery CreateCreditInformationQuery(byte reportType, byte reportReason, byte identityType, string identityNumber, decimal loanAmount)
        {
            var creditInformationQuery = new CreditInformationQuery();

            // The identity is generated first so the query's key exists before child rows are
            // built against it.
            creditInformationQuery.GenerateNewIdentity();

            creditInformationQuery.ReportType = reportType;

            creditInformationQuery.ReportReason = reportReason;

            creditInformationQuery.IdentityType = identityType;

            creditInformationQuery.IdentityNumber = identityNumber;

            creditInformationQuery.LoanAmount = loanAmount;

            return creditInformationQuery;
        }
    }
}
