/*
 * Filters aging spools by an inclusive creation window and optional text.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanAgingSpoolAgg
{
    public static class LoanAgingSpoolSpecifications
    {
        public static Specification<LoanAgingSpool> LoanAgingSpoolsWithDateRangeAndFilter(DateTime startDate, DateTime endDate, string text)
        {
            Specification<LoanAgingSpool> specification = new DirectSpecification<LoanAgingSpool>(c => c.CreatedDate >= startDate && c.CreatedDate <= endDate);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            int batchNumber;

            // Numeric text such as "42" matches BatchNumber 42 or a Reference containing "42".
            // CreatedBy is not searched on this path.
            if (int.TryParse(text, out batchNumber))
                return specification & new DirectSpecification<LoanAgingSpool>(c => c.BatchNumber == batchNumber || c.Reference.Contains(text));

            // Non-numeric text such as "abc" searches Reference and CreatedBy instead.
            return specification & new DirectSpecification<LoanAgingSpool>(c => c.Reference.Contains(text) || c.CreatedBy.Contains(text));
        }
    }
}
