/*
 * Builds search specifications for service enquiries. One matches a service type within a
 * whole-day date window, with optional text on names, transaction code and remarks or on the
 * mobile line. An overload also fixes the status, and a third looks up by customer, type and
 * status.
 */
using System;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.AlternateChannelServiceEnquiryAgg
{
    public static class AlternateChannelServiceEnquirySpecifications
    {
        public static Specification<AlternateChannelServiceEnquiry> AlternateChannelServiceEnquiryFullText(DateTime startDate, DateTime endDate, int serviceType, string text, int customerFilter)
        {
            var from = startDate.Date;
            // The upper bound is the midnight after endDate, exclusive, so enquiries created any
            // time on endDate are included.
            var to = endDate.Date.AddDays(1);

            Specification<AlternateChannelServiceEnquiry> specification = new DirectSpecification<AlternateChannelServiceEnquiry>(e => e.ServiceType == serviceType && e.CreatedDate >= from && e.CreatedDate < to);

            // Blank text skips the customer filter entirely.
            if (string.IsNullOrWhiteSpace(text))
                return specification;

            text = text.Trim().ToLower();

            // Names, transaction code and remarks are lowered to match the lowered text, while the
            // mobile line is compared as typed.
            var name = new DirectSpecification<AlternateChannelServiceEnquiry>(e => e.Customer.Individual.FirstName.ToLower().Contains(text)
                || e.Customer.Individual.LastName.ToLower().Contains(text) || e.TransactionCode.ToLower().Contains(text) || e.Remarks.ToLower().Contains(text));
            var mobileLine = new DirectSpecification<AlternateChannelServiceEnquiry>(e => e.Customer.Address.MobileLine.Contains(text));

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

        public static Specification<AlternateChannelServiceEnquiry> AlternateChannelServiceEnquiryFullText(DateTime startDate, DateTime endDate, int status, int serviceType, string text, int customerFilter)
        {
            // Reuses the first overload and ANDs the status on, so blank text still applies
            // status, type and dates.
            return AlternateChannelServiceEnquiryFullText(startDate, endDate, serviceType, text, customerFilter) & new DirectSpecification<AlternateChannelServiceEnquiry>(e => e.Status == status);
        }

        public static Specification<AlternateChannelServiceEnquiry> AlternateChannelServiceEnquiryWithCustomerId(Guid customerId, int serviceType, int status)
        {
            return new DirectSpecification<AlternateChannelServiceEnquiry>(e => e.CustomerId == customerId && e.ServiceType == serviceType && e.Status == status);
        }
    }
}
