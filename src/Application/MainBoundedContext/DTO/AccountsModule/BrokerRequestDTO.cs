/*
 * Carries a broker request's plain-text incoming and outgoing payloads, its optional point-of-sale
 * terminal and its payload list, with BindingModelBase validation.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class BrokerRequestDTO : BindingModelBase
    {
        public string IncomingPlainTextPayload { get; set; }

        public string OutgoingPlainTextPayload { get; set; }

        public Guid Id { get; set; }

        public Guid? PointOfSaleTerminalId { get; set; }

        public List<BrokerRequestPayloadDTO> Payloads { get; set; }
    }
}
