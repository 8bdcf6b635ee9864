/*
 * One line of a credit batch, carrying principal and interest amounts and an EntryStatus. It links
 * a CreditBatch and a CustomerAccount, each by both an id and a navigation property.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CreditBatchAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CreditBatchEntryAgg
{
    public class CreditBatchEntry : Entity
    {
        public Guid CreditBatchId { get; set; }

        public virtual CreditBatch CreditBatch { get; set; }

        public Guid CustomerAccountId { get; set; }

        public virtual CustomerAccount CustomerAccount { get; set; }

        public decimal Principal { get; set; }

        public decimal Interest { get; set; }

        public EntryStatus Status { get; set; }
    }
}
