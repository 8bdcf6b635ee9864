/*
 * Records a treasury request within a posting period, carrying the trail, the counted
 * denomination, descriptions, a signed variance and authorization and posting details. It derives
 * the total value and the variance kind from these stored values.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.TreasuryManagementRequestAgg
{
    public class TreasuryManagementRequest : Entity
    {
        public Guid BranchId { get; set; }

        public Guid PostingPeriodId { get; set; }

        public virtual TreasuryTrail TreasuryTrail { get; set; }

        public virtual Denomination Denomination { get; set; }

        public decimal TotalValue
        {
            // A missing denomination yields zero instead of dereferencing null.
            get { return Denomination == null ? 0m : Denomination.TotalValue; }
        }

        public string PrimaryDescription { get; set; }

        public string SecondaryDescription { get; set; }

        public string Reference { get; set; }

        public decimal Variance { get; set; }

        public int VarianceKind
        {
            // Any negative variance counts as a shortage, and zero or positive values count as an
            // excess; for example, -50 gives a shortage and 0 gives an excess.
            get { return (int)(Variance < 0m ? VarianceType.FinancialShortage : VarianceType.FinancialExcess); }
        }

        public string VarianceKindDescription
        {
            get { return EnumHelper.GetDescription((VarianceType)VarianceKind); }
        }

        public byte Status { get; set; }

        public string AuthorizationRemarks { get; set; }

        public string AuthorizedBy { get; set; }

        public DateTime? AuthorizedDate { get; set; }

        public string PostedBy { get; set; }

        public DateTime? PostedDate { get; set; }
    }
}
