/*
 * Builds the search specification for activation-request history. It sets a creation-date window,
 * plus optional text matched against names, identity number and bill reference, against the mobile
 * line, or against both, as the customer filter picks.
 */
using System;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.AlternateChannelActivationRequestAgg
{
    public static class AlternateChannelActivationRequestHistorySpecifications
    {
        public static Specification<AlternateChannelActivationRequestHistory> AlternateChannelActivationRequestFullText(DateTime startDate, DateTime endDate, string text, int customerFilter)
        {
            var from = startDate.Date;
            // Whole days: from midnight of startDate up to, but not including, midnight after
            // endDate, so a start and end on the same day cover that entire day.
            var to = endDate.Date.AddDays(1);

            Specification<AlternateChannelActivationRequestHistory> specification = new DirectSpecification<AlternateChannelActivationRequestHistory>(r => r.CreatedDate >= from && r.CreatedDate < to);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            text = text.Trim().ToLower();

            // Identity number and mobile line are compared without lowering, unlike the names and
            // bill reference.
            var name = new DirectSpecification<AlternateChannelActivationRequestHistory>(r => r.Customer.Individual.FirstName.ToLower().Contains(text)
                || r.Customer.Individual.LastName.ToLower().Contains(text) || r.ActivationRequestPayload.IdentityNumber.Contains(text) || r.BillReference.ToLower().Contains(text));
            var mobileLine = new DirectSpecification<AlternateChannelActivationRequestHistory>(r => r.Customer.Address.MobileLine.Contains(text));

            switch ((CustomerFilter)customerFilter)
            {
                case CustomerFilter.Name:
                    return specification & name;
                case CustomerFilter.MobileLine:
                    return specification & mobileLine;
                // Any other filter value ORs the two matches.
                default:
                    return specification & (name | mobileLine);
            }
        }
    }
}
