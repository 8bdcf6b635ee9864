/*
 * Creates a new reconciliation period from its parent, G/L account, duration and bank details,
 * splitting the Duration value into the two date columns.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.BankReconciliationPeriodAgg
{
    public static class BankReconciliationPeriodFactory
    {
        public static BankReconciliationPeriod CreateBankReconciliationPeriod(Guid? parentId, Guid chartOfAccountId, Duration duration, string bankBranchName, string bankAccountNumber, decimal bankAccountBalance, string remarks)
        {
            var bankReconciliationPeriod = new BankReconciliationPeriod
            {
                ParentId = parentId,
                ChartOfAccountId = chartOfAccountId,
                DurationStartDate = duration.StartDate,
                DurationEndDate = duration.EndDate,
                BankBranchName = bankBranchName,
                BankAccountNumber = bankAccountNumber,
                BankAccountBalance = bankAccountBalance,
                Remarks = remarks
            };

            // The identity is generated after all fields are set, so the returned period already
            // has its Id; Status, Depth and the authorization fields keep their default values.
            bankReconciliationPeriod.GenerateNewIdentity();

            return bankReconciliationPeriod;
        }
    }
}
