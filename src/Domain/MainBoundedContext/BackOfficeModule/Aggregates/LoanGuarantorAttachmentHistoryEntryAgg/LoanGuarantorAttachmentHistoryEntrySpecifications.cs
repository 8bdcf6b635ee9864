/*
 * Supplies one filter that selects every attachment history entry belonging to a given history
 * record, matched by its id.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanGuarantorAttachmentHistoryEntryAgg
{
    public static class LoanGuarantorAttachmentHistoryEntrySpecifications
    {
        public static Specification<LoanGuarantorAttachmentHistoryEntry> LoanGuarantorWithLoanGuarantorAttachmentHistoryId(Guid loanGuarantorAttachmentHistoryId)
        {
            return new DirectSpecification<LoanGuarantorAttachmentHistoryEntry>(c => c.LoanGuarantorAttachmentHistoryId == loanGuarantorAttachmentHistoryId);
        }
    }
}
