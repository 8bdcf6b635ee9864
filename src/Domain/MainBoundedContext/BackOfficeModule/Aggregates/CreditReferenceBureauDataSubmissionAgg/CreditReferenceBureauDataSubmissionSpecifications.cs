/*
 * Offers filters over submission schedules: all of them, those with one data reference, and those
 * due today or earlier.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditReferenceBureauDataSubmissionAgg
{
    public static class CreditReferenceBureauDataSubmissionSpecifications
    {
        public static Specification<CreditReferenceBureauDataSubmission> DefaultSpec()
        {
            // This matches every schedule and gives a neutral starting point that other filters
            // can be combined with.
            return new TrueSpecification<CreditReferenceBureauDataSubmission>();
        }

        public static Specification<CreditReferenceBureauDataSubmission> WithDataReference(byte dataReference)
        {
            return new DirectSpecification<CreditReferenceBureauDataSubmission>(c => c.DataReference == dataReference);
        }

        public static Specification<CreditReferenceBureauDataSubmission> DueCreditReferenceBureauDataSubmissions()
        {
            // Today is midnight local time, so a schedule set for 09:00 today is not matched until
            // the date rolls over, while one set for midnight today is due now.
            var today = DateTime.Today;

            return new DirectSpecification<CreditReferenceBureauDataSubmission>(c => c.NextSubmissionDate <= today);
        }
    }
}
