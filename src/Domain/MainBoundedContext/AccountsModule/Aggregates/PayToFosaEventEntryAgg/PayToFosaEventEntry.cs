/*
 * Holds one apportioned part of a PayToFosaEvent: the customer account, chart of account or loan
 * repayment mode it goes to, its apportion and component numbers, the amount, remarks and a status
 * byte. All three target ids are nullable.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.PayToFosaEventAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.PayToFosaEventEntryAgg
{
    public class PayToFosaEventEntry : Entity
    {
        public Guid PayToFosaEventId { get; set; }

        public virtual PayToFosaEvent PayToFosaEvent { get; set; }

        public Guid? CustomerAccountId { get; set; }

        public Guid? ChartOfAccountId { get; set; }

        public Guid? LoanRepaymentModeId { get; set; }

        public int Apportion { get; set; }

        public int ApportionedComponent { get; set; }

        public decimal ApportionedAmount { get; set; }

        public string Remarks { get; set; }

        public byte Status { get; set; }
    }
}
