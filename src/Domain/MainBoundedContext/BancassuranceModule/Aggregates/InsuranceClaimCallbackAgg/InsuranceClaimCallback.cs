/*
 * Persistent claim callback record for an insurance client, with its own third-party reference, a
 * count, an open flag and third-party notification state.
 */
using System;
using Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsuranceClientAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsuranceClaimCallbackAgg
{
    public class InsuranceClaimCallback : Entity
    {
        public Guid InsuranceClientId { get; set; }

        public virtual InsuranceClient InsuranceClient { get; set; }

        public string ThirdPartyReference { get; set; }

        public int Count { get; set; }

        public bool Open { get; set; }

        public bool IsThirdPartyNotified { get; set; }

        public string ThirdPartyResponse { get; set; }

        public string MSISDN
        {
            // Returns null when the InsuranceClient navigation is null; otherwise returns the
            // client's mobile line through the client's own MSISDN.
            get { return InsuranceClient == null ? null : InsuranceClient.MSISDN; }
        }
    }
}
