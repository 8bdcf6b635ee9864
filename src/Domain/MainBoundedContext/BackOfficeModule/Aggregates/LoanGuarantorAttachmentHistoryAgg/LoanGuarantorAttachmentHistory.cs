/*
 * Holds a snapshot of a source customer account's principal and interest balances, with a
 * navigation property to that account.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanGuarantorAttachmentHistoryAgg
{
    public class LoanGuarantorAttachmentHistory : Entity
    {
        public Guid SourceCustomerAccountId { get; set; }

        public virtual CustomerAccount SourceCustomerAccount { get; set; }

        public decimal PrincipalBalance { get; set; }

        public decimal InterestBalance { get; set; }
    }
}
