/*
 * Creates a report request with a fresh identity and the five request values. Status, response and
 * file fields start at their defaults: 0, false or null.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditReportQueryAgg
{
    public static class CreditReportQueryFactory
    {
        public static CreditReportQuery CreateCreditReportQuery(byte type, byte reportReason, byte identityType, string identityNumber, decimal loanAmount)
        {
            var creditReportQuery = new CreditReportQuery();

            creditReportQuery.GenerateNewIdentity();

            creditReportQuery.Type = type;

            creditReportQuery.ReportReason = reportReason;

            creditReportQuery.IdentityType = identityType;

            creditReportQuery.IdentityNumber = identityNumber;

            creditReportQuery.LoanAmount = loanAmount;

            return creditReportQuery;
        }
    }
}
