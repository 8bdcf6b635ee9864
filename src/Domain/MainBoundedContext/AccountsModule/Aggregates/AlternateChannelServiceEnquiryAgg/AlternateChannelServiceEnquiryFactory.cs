/*
 * Builds a new service enquiry with the given customer, origin, transaction code, service type and
 * remarks, then gives it a new identity.
 */
using System;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.AlternateChannelServiceEnquiryAgg
{
    public static class AlternateChannelServiceEnquiryFactory
    {
        public static AlternateChannelServiceEnquiry CreateAlternateChannelServiceEnquiry(Guid customerId, int origin, string originIdentifier, string transactionCode, int serviceType, string remarks)
        {
            // Status starts as the Pending value cast to byte, and the fulfilling user and date
            // stay null.
            var alternateChannelServiceEnquiry = new AlternateChannelServiceEnquiry
            {
                CustomerId = customerId,
                Origin = origin,
                OriginIdentifier = originIdentifier,
                TransactionCode = transactionCode,
                ServiceType = serviceType,
                Remarks = remarks,
                Status = (byte)AlternateChannelServiceStatusType.Pending
            };

            alternateChannelServiceEnquiry.GenerateNewIdentity();

            return alternateChannelServiceEnquiry;
        }
    }
}
