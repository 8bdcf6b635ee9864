/*
 * Holds one bank-to-mobile exchange: incoming and outgoing plain-text payloads and narrations, the
 * outgoing status and balance figures, and a list of typed payloads that repeat those figures.
 */
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class BankToMobileRequestDTO : BindingModelBase
    {
        public string IncomingPlainTextPayload { get; set; }

        public string OutgoingPlainTextPayload { get; set; }

        public string IncomingNarration { get; set; }

        public string OutgoingNarration { get; set; }

        public string OutgoingStatusCode { get; set; }

        public string OutgoingStatusDescription { get; set; }

        public decimal OutgoingAvailableBalance { get; set; }

        public decimal OutgoingBookBalance { get; set; }

        public decimal OutgoingPrincipalBalance { get; set; }

        public decimal OutgoingInterestBalance { get; set; }

        public decimal OutgoingLoanLimit { get; set; }

        /// <summary>
        /// Not initialised here, so it is null until assigned.
        /// </summary>
        public List<BankToMobileRequestPayloadDTO> Payloads { get; set; }
    }
}
