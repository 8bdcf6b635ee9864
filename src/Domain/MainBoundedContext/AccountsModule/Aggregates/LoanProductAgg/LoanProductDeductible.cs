/*
 * Describes one deductible of a loan product aimed at a target product known by both code and id,
 * with a Type, a ChargeType, and both a percentage and a fixed amount field.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.LoanProductAgg
{
    public class LoanProductDeductible : Entity
    {
        public Guid LoanProductId { get; set; }

        public virtual LoanProduct LoanProduct { get; set; }

        public string Description { get; set; }

        public int Type { get; set; }

        public int TargetProductCode { get; set; }

        public Guid TargetProductId { get; set; }

        public int ChargeType { get; set; }

        public decimal ChargePercentage { get; set; }

        public decimal ChargeFixedAmount { get; set; }
    }
}
