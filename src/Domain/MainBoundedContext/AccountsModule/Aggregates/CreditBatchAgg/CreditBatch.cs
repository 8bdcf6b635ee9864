/*
 * Header of a credit batch: the branch, a reference, a month number and a CreditBatchStatus.
 */
using System;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CreditBatchAgg
{
    public class CreditBatch : Entity
    {
        public Guid BranchId { get; set; }

        public string Reference { get; set; }

        public int Month { get; set; }

        public CreditBatchStatus Status { get; set; }
    }
}
