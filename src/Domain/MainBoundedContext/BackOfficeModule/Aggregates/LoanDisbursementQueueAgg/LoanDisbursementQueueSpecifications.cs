/*
 * Builds the filter for searching disbursement queue entries. It starts from a creation-date
 * window and can narrow it with free text. The text is read either as a serial number or as words
 * to find in descriptions and references.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanDisbursementQueueAgg
{
    public static class LoanDisbursementQueueSpecifications
    {
        public static Specification<LoanDisbursementQueue> LoanDisbursementQueueWithDateRangeAndFullText(DateTime startDate, DateTime endDate, string text, int loanCaseFilter)
        {
            // Both bounds are inclusive, so if endDate carries a midnight time, entries created
            // later that same day fall outside.
            Specification<LoanDisbursementQueue> specification = new DirectSpecification<LoanDisbursementQueue>(c => c.CreatedDate >= startDate && c.CreatedDate <= endDate);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            int number;

            // Text such as "42" matches queue serial 42 or loan case serial 42. Numeric text is
            // then not searched in any text field.
            if (int.TryParse(text, out number))
                return specification & new DirectSpecification<LoanDisbursementQueue>(c => c.SerialNumber == number || c.LoanCase.SerialNumber == number);

            // Other text is a substring match on the entry description or on the loan case's
            // document reference, reference or product description. A match in any one of these is
            // enough.
            return specification & new DirectSpecification<LoanDisbursementQueue>(c => c.Description.Contains(text) || c.LoanCase.DocumentReferenceNumber.Contains(text) || c.LoanCase.Reference.Contains(text) || c.LoanCase.LoanProduct.Description.Contains(text));
        }
    }
}
