/*
 * Creates an entry for an event from its targets, apportionment and amount, then gives it an
 * identity. The entry keeps only the event's id, and its PayToFosaEvent navigation is left unset.
 */
using System;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.PayToFosaEventEntryAgg
{
    public static class PayToFosaEventEntryFactory
    {
        public static PayToFosaEventEntry CreatePayToFosaEventEntry(Guid payToFosaEventId, Guid? customerAccountId, Guid? chartOfAccountId, Guid? loanRepaymentModeId, int apportion, int apportionedComponent, decimal apportionedAmount, string remarks)
        {
            // Status is not a parameter, so a new entry keeps the byte default of 0 until
            // something sets it.
            var payToFosaEventEntry = new PayToFosaEventEntry
            {
                PayToFosaEventId = payToFosaEventId,
                CustomerAccountId = customerAccountId,
                ChartOfAccountId = chartOfAccountId,
                LoanRepaymentModeId = loanRepaymentModeId,
                Apportion = apportion,
                ApportionedComponent = apportionedComponent,
                ApportionedAmount = apportionedAmount,
                Remarks = remarks
            };

            payToFosaEventEntry.GenerateNewIdentity();

            return payToFosaEventEntry;
        }
    }
}
