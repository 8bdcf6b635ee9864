/*
 * Builds filters for population register queries. PopulationRegisterQueryFullText matches one
 * status within a whole-day created-date window. ThirdPartyNotifiablePopulationRegisterQueries
 * matches Queried records that still have no third-party response and were created within a
 * trailing day cap. Both are joined by & with the shared TextSpec.
 */
using System;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.PopulationRegisterQueryAgg
{
    public static class PopulationRegisterQuerySpecifications
    {
        public static Specification<PopulationRegisterQuery> PopulationRegisterQueryFullText(int status, DateTime startDate, DateTime endDate, string text, int populationRegisterFilter)
        {
            var fromDate = startDate.Date;
            // For example, a start at 14:00 on day D and an end at 09:00 on day D+2 give the range
            // from midnight of D up to, but not including, midnight of D+3. So every record
            // created on the end day is included.
            var toDate = endDate.Date.AddDays(1);

            return new DirectSpecification<PopulationRegisterQuery>(c => c.Status == status && c.CreatedDate >= fromDate && c.CreatedDate < toDate) & TextSpec(text);
        }

        public static Specification<PopulationRegisterQuery> ThirdPartyNotifiablePopulationRegisterQueries(string text, int populationRegisterFilter, int daysCap)
        {
            // A daysCap of 7 gives midnight seven days before today; a daysCap of 0 gives today's
            // midnight.
            var fromDate = DateTime.Today.AddDays(-daysCap);

            return new DirectSpecification<PopulationRegisterQuery>(c => c.Status == (byte)PopulationRegisterQueryStatus.Queried && c.ThirdPartyResponse == null && c.CreatedDate >= fromDate) & TextSpec(text);
        }

        private static Specification<PopulationRegisterQuery> TextSpec(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<PopulationRegisterQuery>();

            text = text.Trim().ToLower();

            return new DirectSpecification<PopulationRegisterQuery>(c => c.IdentityNumber.ToLower().Contains(text)
                || c.FirstName.ToLower().Contains(text)
                || c.OtherName.ToLower().Contains(text)
                || c.Surname.ToLower().Contains(text)
                || c.Remarks.ToLower().Contains(text));
        }
    }
}
