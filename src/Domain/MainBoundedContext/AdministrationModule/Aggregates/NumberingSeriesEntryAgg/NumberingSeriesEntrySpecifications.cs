/*
 * Builds the specification for one series' entries, optionally narrowed by search text.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.NumberingSeriesEntryAgg
{
    public static class NumberingSeriesEntrySpecifications
    {
        public static Specification<NumberingSeriesEntry> NumberingSeriesEntryWithNumberingSeriesId(Guid numberingSeriesId, string text)
        {
            Specification<NumberingSeriesEntry> specification = new DirectSpecification<NumberingSeriesEntry>(e => e.NumberingSeriesId == numberingSeriesId);

            // Blank text leaves only the series filter, so every entry in the series matches.
            if (!string.IsNullOrWhiteSpace(text))
            {
                text = text.Trim().ToLower();

                // The number is matched on its decimal digits as a substring. For example, "12"
                // matches 12, 112 and 1205.
                specification &= new DirectSpecification<NumberingSeriesEntry>(e => e.Reference.ToLower().Contains(text) || e.SequentialNumber.ToString().Contains(text));
            }

            return specification;
        }
    }
}
