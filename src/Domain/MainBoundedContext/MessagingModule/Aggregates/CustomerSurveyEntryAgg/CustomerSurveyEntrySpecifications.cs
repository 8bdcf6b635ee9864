/*
 * Specifications for finding customer survey entries: by MSISDN and status, by customer and
 * survey, by a line's in-progress states, and by listing a survey's entries with optional status
 * and text filters. Survey membership is read through SurveyEntry.SurveyId, because an entry
 * stores only its SurveyEntryId.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.CustomerSurveyEntryAgg
{
    public static class CustomerSurveyEntrySpecifications
    {
        /// <summary>
        /// Uses exact, case-sensitive equality on both values, and the number is not trimmed.
        /// </summary>
        public static Specification<CustomerSurveyEntry> WithMSISDNAndStatus(string msisdn, byte status)
        {
            return new DirectSpecification<CustomerSurveyEntry>(e => e.MSISDN == msisdn && e.Status == status);
        }

        /// <summary>
        /// Matches the customer's entries whose linked SurveyEntry belongs to the given survey.
        /// </summary>
        public static Specification<CustomerSurveyEntry> CustomerIdSurveyId(Guid customerId, Guid surveyId)
        {
            return new DirectSpecification<CustomerSurveyEntry>(e => e.CustomerId == customerId && e.SurveyEntry.SurveyId == surveyId);
        }

        /// <summary>
        /// Entries of a line that is awaiting opt-in, answering, or done answering: such a line takes no new survey.
        /// </summary>
        public static Specification<CustomerSurveyEntry> PendingActivationOpenOrClosedMSISDN(string msisdn)
        {
            // The three statuses are joined with ||, so an entry in any one of them counts.
            return new DirectSpecification<CustomerSurveyEntry>(e => e.MSISDN == msisdn &&
                (e.Status == (byte)CustomerSurveyEntryStatus.SentForActivation || e.Status == (byte)CustomerSurveyEntryStatus.Active || e.Status == (byte)CustomerSurveyEntryStatus.Submitted));
        }

        /// <summary>
        /// Entries of a survey; customerSurveyEntryFilter is a CustomerSurveyEntryStatus to keep, or 0 for every status.
        /// </summary>
        public static Specification<CustomerSurveyEntry> SurveyId(Guid surveyId, string text, int customerSurveyEntryFilter)
        {
            Specification<CustomerSurveyEntry> specification = new DirectSpecification<CustomerSurveyEntry>(e => e.SurveyEntry.SurveyId == surveyId);

            // A filter of 0 means every status. Any other value keeps just one; for example,
            // filter 2 keeps Status == 2.
            if (customerSurveyEntryFilter != 0)
            {
                // Cast once, outside the expression. In an unchecked context an int above 255
                // wraps.
                var status = (byte)customerSurveyEntryFilter;

                specification &= new DirectSpecification<CustomerSurveyEntry>(e => e.Status == status);
            }

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            text = text.Trim().ToLower();

            // MSISDN is searched as stored and Response is lowered, so either a fragment of the
            // number or a word of the answer in any case matches.
            return specification & new DirectSpecification<CustomerSurveyEntry>(e => e.MSISDN.Contains(text) || e.Response.ToLower().Contains(text));
        }
    }
}
