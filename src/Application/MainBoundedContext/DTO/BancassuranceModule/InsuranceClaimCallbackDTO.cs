/*
 * Records a claim callback tied to an insurance client, with the client's name, reference and
 * MSISDN flattened in. It also tracks whether the third party was notified and what it answered.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.BancassuranceModule
{
    public class InsuranceClaimCallbackDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid InsuranceClientId { get; set; }

        public string ThirdPartyReference { get; set; }

        /// <summary>
        /// Count is a plain int, and nothing here changes it or ties it to Open.
        /// </summary>
        public int Count { get; set; }

        public bool Open { get; set; }

        public bool IsThirdPartyNotified { get; set; }

        public string ThirdPartyResponse { get; set; }

        public DateTime CreatedDate { get; set; }

        public string InsuranceClientFullName { get; set; }

        public string InsuranceClientThirdPartyReference { get; set; }

        public string MSISDN { get; set; }

        public string CreatedBy { get; set; }
    }
}
