/*
 * Carries an insurance policy with its flattened product details, payment method, balance and
 * amount, and third-party notification fields.
 */
using System;

namespace Application.MainBoundedContext.DTO.BancassuranceModule
{
    public class InsurancePolicyDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid InsuranceClientId { get; set; }

        public string ThirdPartyReference { get; set; }

        public string Channel { get; set; }

        public string Status { get; set; }

        /// <summary>
        /// Active and Cancelled are separate flags, and nothing here prevents both being true.
        /// </summary>
        public bool Active { get; set; }

        public bool Debit { get; set; }

        public string PolicyNumber { get; set; }

        public string ProductGuid { get; set; }

        public string ProductName { get; set; }

        public string ProductType { get; set; }

        public string ProductCoverType { get; set; }

        public bool ProductVariableBenefit { get; set; }

        public bool ProductFixedBenefit { get; set; }

        public bool ProductCashbackEnabled { get; set; }

        public bool HasCoolOff { get; set; }

        public string PaymentMethod { get; set; }

        /// <summary>
        /// BalanceInCents is named in cents while Amount has no unit in its name, so converting
        /// between them is left to the caller.
        /// </summary>
        public decimal BalanceInCents { get; set; }

        public decimal Amount { get; set; }

        public string ProductCode { get; set; }

        /// <summary>
        /// ExceptionMessage is plain text that nothing here sets.
        /// </summary>
        public string ExceptionMessage { get; set; }

        public bool Cancelled { get; set; }

        public bool IsThirdPartyNotified { get; set; }

        public string ThirdPartyResponse { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
