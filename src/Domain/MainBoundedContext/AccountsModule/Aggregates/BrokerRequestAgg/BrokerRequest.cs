/*
 * Holds the incoming and outgoing plain-text payloads of one request, optionally tied to a
 * point-of-sale terminal.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.BrokerRequestAgg
{
    public class BrokerRequest : Entity
    {
        public Guid? PointOfSaleTerminalId { get; set; }

        public string IncomingPlainTextPayload { get; set; }

        public string OutgoingPlainTextPayload { get; set; }
    }
}
