/*
 * Filters attachment history by an inclusive creation-date window. When text is given, it also
 * filters by the source account's customer or by the creating user.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanGuarantorAttachmentHistoryAgg
{
    public static class LoanGuarantorAttachmentHistorySpecifications
    {
        public static Specification<LoanGuarantorAttachmentHistory> LoanGuarantorAttachmentHistoryFullText(DateTime startDate, DateTime endDate, string text, int customerFilter)
        {
            Specification<LoanGuarantorAttachmentHistory> specification = new DirectSpecification<LoanGuarantorAttachmentHistory>(c => c.CreatedDate >= startDate && c.CreatedDate <= endDate);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            // The parentheses make the customer match and the CreatedBy substring an OR nested
            // inside the date AND. The text and customerFilter go to CustomerTextSpecification,
            // which reaches the customer through the source account.
            return specification & (CustomerTextSpecification.Through<LoanGuarantorAttachmentHistory>(c => c.SourceCustomerAccount.Customer, text, customerFilter) | new DirectSpecification<LoanGuarantorAttachmentHistory>(c => c.CreatedBy.Contains(text)));
        }
    }
}
