/*
 * Holds one service enquiry from a customer through an alternate channel, with its origin,
 * transaction code, service type, remarks, status and fulfilment details.
 */
using System;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class AlternateChannelServiceEnquiryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid CustomerId { get; set; }

        public int Origin { get; set; }

        public string OriginIdentifier { get; set; }

        public string TransactionCode { get; set; }

        public int ServiceType { get; set; }

        public string Remarks { get; set; }

        public int Status { get; set; }

        public string FulFilledBy { get; set; }

        /// <summary>
        /// Nullable, so it stays null until set, unlike the non-nullable CreatedDate.
        /// </summary>
        public DateTime? FulFilledDate { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
