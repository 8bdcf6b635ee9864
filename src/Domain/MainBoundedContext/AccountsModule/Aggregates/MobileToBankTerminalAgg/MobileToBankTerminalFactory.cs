/*
 * Builds a terminal from its account, payroll number type, description, short code, bill reference
 * prefix and padding, then gives it an identity.
 */
using System;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.MobileToBankTerminalAgg
{
    public static class MobileToBankTerminalFactory
    {
        public static MobileToBankTerminal CreateMobileToBankTerminal(Guid chartOfAccountId, Guid? payrollNumberTypeId, string description, string businessShortCode, string billRefNumberPrefix, int collectionAccountPadding)
        {
            // The matching and tracking flags are not parameters, so a new terminal starts with
            // MatchByPayrollNumberType, MatchByMSISDN and TrackAggregateExcess all false, and it
            // starts unlocked.
            var mobileToBankTerminal = new MobileToBankTerminal
            {
                ChartOfAccountId = chartOfAccountId,
                PayrollNumberTypeId = payrollNumberTypeId,
                Description = description,
                BusinessShortCode = businessShortCode,
                BillRefNumberPrefix = billRefNumberPrefix,
                CollectionAccountPadding = collectionAccountPadding
            };

            mobileToBankTerminal.GenerateNewIdentity();

            return mobileToBankTerminal;
        }
    }
}
