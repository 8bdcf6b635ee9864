/*
 * Builds filters over population register queries. One selects by status and a creation-date
 * range; the other selects recent queries that have no third-party response. Both are ANDed with a
 * shared case-insensitive text search over identity number, names and remarks.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.AdhocPopulationRegisterQueryAgg
{
    public static class AdhocPopulationRegisterQuerySpecifications
    {
        public static Specification<AdhocPopulationRegisterQuery> AdhocPopulationRegisterQueryFullText(int status, DateTime startDate, DateTime endDate, string text, int populationRegisterFilter)
        {
            var fromDate = startDate.Date;
            // The range covers whole days: with start and end on the same day, it runs from that
            // day's 00:00 up to, but not including, the next day's 00:00.
            var toDate = endDate.Date.AddDays(1);

            // The strict < on toDate keeps records from the day after endDate out, while a record
            // created late on endDate still matches.
            return new DirectSpecification<AdhocPopulationRegisterQuery>(c => c.Status == status && c.CreatedDate >= fromDate && c.CreatedDate < toDate) & TextSpec(text);
        }

        /// <summary>
        /// Queries of the last daysCap days that no third party has answered yet.
        /// </summary>
        public static Specification<AdhocPopulationRegisterQuery> ThirdPartyNotifiableAdhocPopulationRegisterQueries(string text, int populationRegisterFilter, int daysCap)
        {
            // The window starts at local midnight daysCap days back: daysCap = 7 keeps queries
            // created since 00:00 seven days earlier, and 0 keeps only today's.
            var fromDate = DateTime.Today.AddDays(-daysCap);

            return new DirectSpecification<AdhocPopulationRegisterQuery>(c => c.ThirdPartyResponse == null && c.CreatedDate >= fromDate) & TextSpec(text);
        }

        private static Specification<AdhocPopulationRegisterQuery> TextSpec(string text)
        {
            // Blank text matches everything, leaving only the status and date conditions or the
            // response and date conditions.
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<AdhocPopulationRegisterQuery>();

            // Lower-casing both the text and each field makes this a case-insensitive substring
            // match.
            text = text.Trim().ToLower();

            return new DirectSpecification<AdhocPopulationRegisterQuery>(c => c.IdentityNumber.ToLower().Contains(text)
                || c.FirstName.ToLower().Contains(text)
                || c.OtherName.ToLower().Contains(text)
                || c.Surname.ToLower().Contains(text)
                || c.Remarks.ToLower().Contains(text));
        }
    }
}
