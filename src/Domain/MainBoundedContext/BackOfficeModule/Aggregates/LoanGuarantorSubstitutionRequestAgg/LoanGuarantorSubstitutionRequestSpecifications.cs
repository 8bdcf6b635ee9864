/*
 * Builds filters for substitution requests. The three search filters stack: the branch version
 * adds a branch list to the status version, which adds a status to the base date-and-text search.
 * A change in LoanGuarantorSubstitutionRequestFullText therefore reaches all three.
 */
using System;
using System.Linq;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanGuarantorSubstitutionRequestAgg
{
    public static class LoanGuarantorSubstitutionRequestSpecifications
    {
        /// <summary>
        /// Matches every request, for listings that need no restriction.
        /// </summary>
        public static Specification<LoanGuarantorSubstitutionRequest> DefaultSpec()
        {
            return new TrueSpecification<LoanGuarantorSubstitutionRequest>();
        }

        public static Specification<LoanGuarantorSubstitutionRequest> LoanGuarantorSubstitutionRequestWithCustomerId(Guid customerId)
        {
            return new DirectSpecification<LoanGuarantorSubstitutionRequest>(c => c.CustomerId == customerId);
        }

        public static Specification<LoanGuarantorSubstitutionRequest> LoanGuarantorSubstitutionRequestFullText(DateTime startDate, DateTime endDate, string text, int customerFilter)
        {
            // Both date bounds are inclusive, and blank text returns the date window alone.
            Specification<LoanGuarantorSubstitutionRequest> specification = new DirectSpecification<LoanGuarantorSubstitutionRequest>(c => c.CreatedDate >= startDate && c.CreatedDate <= endDate);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            // Non-blank text is a substring match on the remarks or on the creating user's name.
            return specification & new DirectSpecification<LoanGuarantorSubstitutionRequest>(c => c.Remarks.Contains(text) || c.CreatedBy.Contains(text));
        }

        public static Specification<LoanGuarantorSubstitutionRequest> LoanGuarantorSubstitutionRequestWithStatusAndFullText(DateTime startDate, DateTime endDate, int status, string text, int customerFilter)
        {
            // Narrowed to byte before capture, so the lambda compares a byte with the byte column.
            var requestStatus = (byte)status;

            return LoanGuarantorSubstitutionRequestFullText(startDate, endDate, text, customerFilter) & new DirectSpecification<LoanGuarantorSubstitutionRequest>(c => c.Status == requestStatus);
        }

        public static Specification<LoanGuarantorSubstitutionRequest> LoanGuarantorSubstitutionRequestWithStatusAndFullTextAndBranches(DateTime startDate, DateTime endDate, int status, string text, int customerFilter, Guid[] branchIds)
        {
            // An empty branchIds array matches no request at all, because Contains is false for
            // every branch.
            return LoanGuarantorSubstitutionRequestWithStatusAndFullText(startDate, endDate, status, text, customerFilter) & new DirectSpecification<LoanGuarantorSubstitutionRequest>(c => branchIds.Contains(c.BranchId));
        }
    }
}
