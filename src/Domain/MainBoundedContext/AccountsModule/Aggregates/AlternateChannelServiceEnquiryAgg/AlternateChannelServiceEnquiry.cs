/*
 * Holds a customer's service enquiry from an alternate channel: origin and its identifier,
 * transaction code, service type, remarks, a status byte, and who fulfilled it and when.
 */
using System;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.AlternateChannelServiceEnquiryAgg
{
    public class AlternateChannelServiceEnquiry : Entity
    {
        public Guid CustomerId { get; set; }

        public virtual Customer Customer { get; set; }

        public int Origin { get; set; }

        public string OriginIdentifier { get; set; }

        public string TransactionCode { get; set; }

        public int ServiceType { get; set; }

        public string Remarks { get; set; }

        public byte Status { get; set; }

        public string FulFilledBy { get; set; }

        public DateTime? FulFilledDate { get; set; }
    }
}
