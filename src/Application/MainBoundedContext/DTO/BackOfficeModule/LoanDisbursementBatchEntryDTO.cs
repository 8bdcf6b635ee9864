/*
 * Disbursement batch entry that carries only its id, the member number and document reference
 * strings, and the EdmsEnabled flag with EdmsUrl.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class LoanDisbursementBatchEntryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string FormattedLoanCaseCustomerMemberNumber { get; set; }

        public string LoanCaseDocumentReferenceNumber { get; set; }

        public string LoanCaseElectronicDocumentId { get; set; }

        public string EdmsUrl { get; set; }

        public bool EdmsEnabled { get; set; }
    }
}
