/*
 * Holds factors for a loan product: a loanee multiplier and divisor, a guarantor multiplier, an
 * optional investment product id, and a lower and upper range limit.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class LoanProductAuxiliaryAppraisalFactorDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid LoanProductId { get; set; }

        public decimal LoaneeMultiplier { get; set; }

        public decimal LoaneeDivisor { get; set; }

        public decimal GuarantorMultiplier { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        public Guid? InvestmentProductId { get; set; }

        /// <summary>
        /// The range limits and LoaneeDivisor are plain decimals with no validation here; dividing
        /// a decimal by a divisor of 0 throws DivideByZeroException.
        /// </summary>
        public decimal RangeLowerLimit { get; set; }

        public decimal RangeUpperLimit { get; set; }
    }
}
