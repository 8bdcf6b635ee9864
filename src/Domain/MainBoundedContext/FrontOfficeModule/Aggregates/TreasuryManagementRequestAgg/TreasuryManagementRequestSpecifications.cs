/*
 * Builds filters over treasury management requests from a base filter on status and whole-day
 * creation dates, optionally narrowed by case-insensitive text. Variants of it additionally
 * require a given trail source id or destination id.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.TreasuryManagementRequestAgg
{
    public static class TreasuryManagementRequestSpecifications
    {
        public static Specification<TreasuryManagementRequest> TreasuryManagementRequestWithDateRange(DateTime startDate, DateTime endDate, int status, string text)
        {
            var from = startDate.Date;
            // Adding a day to the midnight of the end date makes the upper bound exclusive while
            // still covering all of the end day; equal start and end dates select that single day.
            var to = endDate.Date.AddDays(1);

            Specification<TreasuryManagementRequest> specification = new DirectSpecification<TreasuryManagementRequest>(r => r.Status == status && r.CreatedDate >= from && r.CreatedDate < to);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            text = text.Trim().ToLower();

            // Besides the request's own descriptions and reference, the text is also sought in the
            // trail's source and destination descriptions.
            return specification & new DirectSpecification<TreasuryManagementRequest>(r => r.PrimaryDescription.ToLower().Contains(text) || r.SecondaryDescription.ToLower().Contains(text)
                || r.Reference.ToLower().Contains(text) || r.TreasuryTrail.SourceDescription.ToLower().Contains(text) || r.TreasuryTrail.DestinationDescription.ToLower().Contains(text));
        }

        public static Specification<TreasuryManagementRequest> TreasuryManagementRequestWithTreasuryTrailSourcedIdAndDateRange(Guid treasuryTrailSourceId, DateTime startDate, DateTime endDate, int status, string text)
        {
            // The base method called here also applies its status and text conditions, not only
            // the date range.
            return TreasuryManagementRequestWithDateRange(startDate, endDate, status, text) & new DirectSpecification<TreasuryManagementRequest>(r => r.TreasuryTrail.SourceId == treasuryTrailSourceId);
        }

        public static Specification<TreasuryManagementRequest> TreasuryManagementRequestWithTreasuryTrailDestinationIdAndDateRange(Guid treasuryTrailDestinationId, DateTime startDate, DateTime endDate, int status, string text)
        {
            return TreasuryManagementRequestWithDateRange(startDate, endDate, status, text) & new DirectSpecification<TreasuryManagementRequest>(r => r.TreasuryTrail.DestinationId == treasuryTrailDestinationId);
        }
    }
}
