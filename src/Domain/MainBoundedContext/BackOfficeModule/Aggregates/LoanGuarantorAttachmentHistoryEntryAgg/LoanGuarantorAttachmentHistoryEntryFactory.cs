/*
 * Creates an attachment history entry with a new identity. It links one guarantor to a history
 * record and a destination account and carries the attached principal and interest.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanGuarantorAttachmentHistoryEntryAgg
{
    public static class LoanGuarantorAttachmentHistoryEntryFactory
    {
        /// <summary>
        /// Amounts and remarks are copied as given. Status and CreatedBy are not set here and keep
        /// their defaults.
        /// </summary>
        public static LoanGuarantorAttachmentHistoryEntry CreateLoanGuarantorAttachmentHistoryEntry(Guid loanGuarantorAttachmentHistoryId, Guid loanGuarantorId, Guid destinationCustomerAccountId, decimal principalAttached, decimal interestAttached, string remarks)
        {
            var loanGuarantorAttachmentHistoryEntry = new LoanGuarantorAttachmentHistoryEntry();

            loanGuarantorAttachmentHistoryEntry.GenerateNewIdentity();

            loanGuarantorAttachmentHistoryEntry.LoanGuarantorAttachmentHistoryId = loanGuarantorAttachmentHistoryId;

            loanGuarantorAttachmentHistoryEntry.LoanGuarantorId = loanGuarantorId;

            loanGuarantorAttachmentHistoryEntry.DestinationCustomerAccountId = destinationCustomerAccountId;

            loanGuarantorAttachmentHistoryEntry.PrincipalAttached = principalAttached;

            loanGuarantorAttachmentHistoryEntry.InterestAttached = interestAttached;

            loanGuarantorAttachmentHistoryEntry.Remarks = remarks;

            return loanGuarantorAttachmentHistoryEntry;
        }
    }
}
