/*
 * Records one guarantor's part of an attachment history: the guarantor, the destination customer
 * account, the principal and interest attached, remarks and a status byte. Only the history and
 * the guarantor have navigation properties; the destination account is held as a bare id.
 */
using System;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanGuarantorAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanGuarantorAttachmentHistoryAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanGuarantorAttachmentHistoryEntryAgg
{
    public class LoanGuarantorAttachmentHistoryEntry : Entity
    {
        public Guid LoanGuarantorAttachmentHistoryId { get; set; }

        public virtual LoanGuarantorAttachmentHistory LoanGuarantorAttachmentHistory { get; set; }

        public Guid LoanGuarantorId { get; set; }

        public virtual LoanGuarantor LoanGuarantor { get; set; }

        public Guid DestinationCustomerAccountId { get; set; }

        public decimal PrincipalAttached { get; set; }

        public decimal InterestAttached { get; set; }

        public string Remarks { get; set; }

        public byte Status { get; set; }
    }
}
