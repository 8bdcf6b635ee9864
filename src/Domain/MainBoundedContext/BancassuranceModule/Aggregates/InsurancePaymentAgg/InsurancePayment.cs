/*
 * Payment record linked to an insurance policy by id and navigation property. It carries amounts
 * in cents, channel and reference data, and status fields for processing and third-party
 * notification.
 */
using System;
using Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsurancePolicyAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsurancePaymentAgg
{
    public class InsurancePayment : Entity
    {
        public Guid InsurancePolicyId { get; set; }

        public virtual InsurancePolicy InsurancePolicy { get; set; }

        public string ThirdPartyReference { get; set; }

        public string Channel { get; set; }

        public decimal AmountInCents { get; set; }

        public decimal AmountReceivedInCents { get; set; }

        public string MNOReference { get; set; }

        public string Status { get; set; }

        public string SubChannel { get; set; }

        public string ProcessingStatus { get; set; }

        /// <summary>
        /// ThirdPartyNotifiableQueries in InsurancePaymentSpecifications selects the payments that
        /// have this flag cleared.
        /// </summary>
        public bool IsThirdPartyNotified { get; set; }

        public string ThirdPartyResponse { get; set; }
    }
}
