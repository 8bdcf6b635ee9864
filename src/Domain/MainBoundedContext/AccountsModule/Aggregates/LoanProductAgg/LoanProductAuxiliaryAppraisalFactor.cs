/*
 * Holds one appraisal band of a loan product for an investment product: a lower and an upper range
 * limit, with the loanee multiplier, loanee divisor and guarantor multiplier that apply inside
 * that band.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.LoanProductAgg
{
    public class LoanProductAuxiliaryAppraisalFactor : Entity
    {
        public Guid LoanProductId { get; set; }

        public virtual LoanProduct LoanProduct { get; set; }

        public Guid InvestmentProductId { get; set; }

        public decimal RangeLowerLimit { get; set; }

        public decimal RangeUpperLimit { get; set; }

        public decimal LoaneeMultiplier { get; set; }

        public decimal LoaneeDivisor { get; set; }

        public decimal GuarantorMultiplier { get; set; }
    }
}
