/*
 * Reports a standing order's arrears position. Every member is nullable, so a figure that cannot
 * be worked out can stay null rather than zero.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class StandingOrderArrearsPositionDTO : BindingModelBase
    {
        public decimal? LastPayment { get; set; }

        public DateTime? LastPaymentDueDate { get; set; }

        public DateTime? ExpectedPaymentDueDate { get; set; }

        public decimal? ExpectedPrincipalPayment { get; set; }

        public decimal? ExpectedInterestPayment { get; set; }

        public decimal? ExpectedBalance { get; set; }

        public decimal? PrepaidAmount { get; set; }

        public decimal? DefaultedAmount { get; set; }

        public DateTime? DefaultDate { get; set; }

        public int? DefaultTimeline { get; set; }

        public string RiskClassificationMode { get; set; }

        public int? RiskClassification { get; set; }

        /// <summary>
        /// The percentage is a double while the provisioning amount is a decimal, so any
        /// calculation between them needs an explicit conversion.
        /// </summary>
        public double? RiskProvisioningPercentage { get; set; }

        public decimal? RiskProvisioningAmount { get; set; }
    }
}
