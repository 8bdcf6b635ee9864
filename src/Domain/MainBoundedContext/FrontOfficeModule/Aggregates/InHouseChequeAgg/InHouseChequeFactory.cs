/*
 * Creates an in-house cheque from branch, leaf, debit account, optional debit customer account,
 * funding, amount, payee, reference and charge flag, and calls GenerateNewIdentity. None of the
 * print fields are set, so a new cheque has IsPrinted false and PrintedNumber, PrintedBy and
 * PrintedDate null.
 */
using System;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.InHouseChequeAgg
{
    public static class InHouseChequeFactory
    {
        public static InHouseCheque CreateInHouseCheque(Guid branchId, Guid bankersChequeLeafId, Guid debitChartOfAccountId, Guid? debitCustomerAccountId, int funding,
            decimal amount, string payee, string reference, bool chargeable)
        {
            var inHouseCheque = new InHouseCheque
            {
                BranchId = branchId,
                BankersChequeLeafId = bankersChequeLeafId,
                DebitChartOfAccountId = debitChartOfAccountId,
                DebitCustomerAccountId = debitCustomerAccountId,
                Funding = funding,
                Amount = amount,
                Payee = payee,
                Reference = reference,
                Chargeable = chargeable
            };

            inHouseCheque.GenerateNewIdentity();

            return inHouseCheque;
        }
    }
}
