/*
 * Builds the query specifications for activation requests. Lookups go by customer and channel
 * type, by payment transaction id, or by channel type, origin and bill reference. It also builds
 * the dated full-text search and two queues of requests that are still awaiting third-party or
 * payment notification within a days cap.
 */
using System;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.AlternateChannelActivationRequestAgg
{
    public static class AlternateChannelActivationRequestSpecifications
    {
        public static Specification<AlternateChannelActivationRequest> AlternateChannelActivationRequestWithCustomerIdAndAlternateChannelType(Guid customerId, int alternateChannelType)
        {
            return new DirectSpecification<AlternateChannelActivationRequest>(r => r.CustomerId == customerId && r.AlternateChannelType == alternateChannelType);
        }

        public static Specification<AlternateChannelActivationRequest> AlternateChannelActivationRequestFullText(DateTime startDate, DateTime endDate, string text, int customerFilter)
        {
            var from = startDate.Date;
            // Day window: from startDate's midnight to the midnight after endDate, exclusive, so
            // equal dates cover one whole day.
            var to = endDate.Date.AddDays(1);

            Specification<AlternateChannelActivationRequest> specification = new DirectSpecification<AlternateChannelActivationRequest>(r => r.CreatedDate >= from && r.CreatedDate < to);

            // Blank text returns the date window alone, whatever the customer filter.
            if (string.IsNullOrWhiteSpace(text))
                return specification;

            text = text.Trim().ToLower();

            var name = new DirectSpecification<AlternateChannelActivationRequest>(r => r.Customer.Individual.FirstName.ToLower().Contains(text)
                || r.Customer.Individual.LastName.ToLower().Contains(text) || r.ActivationRequestPayload.IdentityNumber.Contains(text) || r.BillReference.ToLower().Contains(text));
            var mobileLine = new DirectSpecification<AlternateChannelActivationRequest>(r => r.Customer.Address.MobileLine.Contains(text));

            // Name picks the name, identity and bill-reference match, MobileLine picks the mobile
            // line, and any other value accepts either.
            switch ((CustomerFilter)customerFilter)
            {
                case CustomerFilter.Name:
                    return specification & name;
                case CustomerFilter.MobileLine:
                    return specification & mobileLine;
                default:
                    return specification & (name | mobileLine);
            }
        }

        public static Specification<AlternateChannelActivationRequest> ThirdPartyNotifiableAlternateChannelActivationRequests(int daysCap, int alternateChannelType)
        {
            // The cut-off is now minus daysCap days in local time, so a daysCap of 7 keeps
            // requests created in the last seven days.
            var earliest = DateTime.Now.AddDays(-daysCap);

            return new DirectSpecification<AlternateChannelActivationRequest>(r => !r.IsThirdPartyNotified && r.AlternateChannelType == alternateChannelType && r.CreatedDate >= earliest);
        }

        public static Specification<AlternateChannelActivationRequest> InstantPaymentNotificationAlternateChannelActivationRequests(int daysCap, int activationRequestOrigin)
        {
            var earliest = DateTime.Now.AddDays(-daysCap);
            // Enum values are cast to byte here to match the byte-typed status columns.
            var pending = (byte)AlternateChannelActivationRequestIPNStatus.Pending;
            var validating = (byte)AlternateChannelActivationRequestStatusType.Validating;
            // Requests whose status is still Pending or Validating are left out of the
            // notification queue.
            var undecided = (byte)AlternateChannelActivationRequestStatusType.Pending;

            return new DirectSpecification<AlternateChannelActivationRequest>(r => r.IPNEnabled && r.IPNStatus == pending && r.ActivationRequestPayload.Origin == activationRequestOrigin
                && r.Status != undecided && r.Status != validating && r.CreatedDate >= earliest);
        }

        public static Specification<AlternateChannelActivationRequest> AlternateChannelActivationRequestWithConsumerToBusinessPayloadTransID(string transID)
        {
            return new DirectSpecification<AlternateChannelActivationRequest>(r => r.ConsumerToBusinessPayload.TransID == transID);
        }

        public static Specification<AlternateChannelActivationRequest> AlternateChannelActivationRequestWithAlternateChannelTypeAndOriginAndBillReference(int alternateChannelType, int activationRequestOrigin, string billReference)
        {
            // Only the stored reference is upper-cased, so billReference must already be upper
            // case: "AB12" can match, "ab12" never does.
            return new DirectSpecification<AlternateChannelActivationRequest>(r => r.AlternateChannelType == alternateChannelType && r.ActivationRequestPayload.Origin == activationRequestOrigin
                && r.BillReference.ToUpper() == billReference);
        }
    }
}
