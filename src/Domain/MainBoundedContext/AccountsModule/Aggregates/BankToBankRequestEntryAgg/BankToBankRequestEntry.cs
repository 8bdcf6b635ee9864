/*
 * Records one apportioned share of a bank-to-bank request's amount, with optional customer
 * account, G/L account and loan repayment mode ids, the apportion target and component, the
 * amount, remarks and a byte status.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.BankToBankRequestAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.BankToBankRequestEntryAgg
{
    public class BankToBankRequestEntry : Entity
    {
        public Guid BankToBankRequestId { get; set; }

        public virtual BankToBankRequest BankToBankRequest { get; set; }

        public Guid? CustomerAccountId { get; set; }

        public Guid? ChartOfAccountId { get; set; }

        public Guid? LoanRepaymentModeId { get; set; }

        public int ApportionTo { get; set; }

        public int ApportionedComponent { get; set; }

        public decimal ApportionedAmount { get; set; }

        public string Remarks { get; set; }

        public byte Status { get; set; }
    }
}
