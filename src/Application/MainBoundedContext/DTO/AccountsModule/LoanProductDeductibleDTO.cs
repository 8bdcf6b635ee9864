/*
 * Carries one deductible rule of a loan product between layers: the product it targets, how the
 * charge is computed, and the amount range it applies to. It holds data only.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class LoanProductDeductibleDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid LoanProductId { get; set; }

        public string Description { get; set; }

        public int Type { get; set; }

        public int TargetProductCode { get; set; }

        public Guid TargetProductId { get; set; }

        public string TargetProductDescription { get; set; }

        public Guid TargetProductChartOfAccountId { get; set; }

        public int ChargeType { get; set; }

        /// <summary>
        /// This is a double while ChargeFixedAmount is a decimal, so any arithmetic that mixes the
        /// two needs an explicit conversion.
        /// </summary>
        public double ChargePercentage { get; set; }

        public decimal ChargeFixedAmount { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        public decimal RangeLowerLimit { get; set; }

        public decimal RangeUpperLimit { get; set; }
    }
}
