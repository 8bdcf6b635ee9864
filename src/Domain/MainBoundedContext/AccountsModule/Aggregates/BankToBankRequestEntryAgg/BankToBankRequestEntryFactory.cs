/*
 * Creates a request entry from its parent request id, the optional target ids and the
 * apportionment values, and generates its identity; Status is not set and stays 0.
 */
using System;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.BankToBankRequestEntryAgg
{
    public static class BankToBankRequestEntryFactory
    {
        public static BankToBankRequestEntry CreateBankToBankRequestEntry(Guid bankToBankRequestId, Guid? customerAccountId, Guid? chartOfAccountId, Guid? loanRepaymentModeId, int apportionTo, int apportionedComponent, decimal apportionedAmount, string remarks)
        {
            var bankToBankRequestEntry = new BankToBankRequestEntry
            {
                BankToBankRequestId = bankToBankRequestId,
                CustomerAccountId = customerAccountId,
                ChartOfAccountId = chartOfAccountId,
                LoanRepaymentModeId = loanRepaymentModeId,
                ApportionTo = apportionTo,
                ApportionedComponent = apportionedComponent,
                ApportionedAmount = apportionedAmount,
                Remarks = remarks
            };

            // The identity is generated after all fields are assigned, so the returned entry is
            // complete and carries its Id.
            bankToBankRequestEntry.GenerateNewIdentity();

            return bankToBankRequestEntry;
        }
    }
}
