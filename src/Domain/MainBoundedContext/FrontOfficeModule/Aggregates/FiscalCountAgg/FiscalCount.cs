/*
 * Records a fiscal count: the branch, posting period and ledger account it is booked to, its
 * descriptions and reference, a transaction code and a byte status, and the TreasuryTrail and
 * Denomination value objects carried with it.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.FiscalCountAgg
{
    public class FiscalCount : Entity
    {
        public Guid BranchId { get; set; }

        public Guid PostingPeriodId { get; set; }

        public Guid ChartOfAccountId { get; set; }

        public string PrimaryDescription { get; set; }

        public string SecondaryDescription { get; set; }

        public string Reference { get; set; }

        public virtual TreasuryTrail TreasuryTrail { get; set; }

        public virtual Denomination Denomination { get; set; }

        public int TransactionCode { get; set; }

        public byte Status { get; set; }
    }
}
