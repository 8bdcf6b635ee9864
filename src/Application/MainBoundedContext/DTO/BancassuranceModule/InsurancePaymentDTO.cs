/*
 * Records a payment against an insurance policy. It keeps both AmountReceivedInCents and
 * AmountInCents, a status and a separate processing status, the MNO reference and third-party
 * notification fields.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.BancassuranceModule
{
    public class InsurancePaymentDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid InsurancePolicyId { get; set; }

        public string ThirdPartyReference { get; set; }

        public string Channel { get; set; }

        public decimal AmountReceivedInCents { get; set; }

        public string Status { get; set; }

        public string SubChannel { get; set; }

        public string ProcessingStatus { get; set; }

        public bool IsThirdPartyNotified { get; set; }

        public string ThirdPartyResponse { get; set; }

        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// AmountInCents and AmountReceivedInCents are independent decimals, and nothing here
        /// requires them to match.
        /// </summary>
        public decimal AmountInCents { get; set; }

        public string InsurancePolicyThirdPartyReference { get; set; }

        public string MNOReference { get; set; }

        public string CreatedBy { get; set; }
    }
}
