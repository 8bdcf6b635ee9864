/*
 * One entry under an attachment history header, tied to one loan guarantor and one destination
 * account, with the principal and interest attached and an int status. The AccountAlert members
 * hold a customer id, two descriptions, a reference and a total value next to the entry. Nothing
 * in the class fills them from the other fields.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class LoanGuarantorAttachmentHistoryEntryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid LoanGuarantorAttachmentHistoryId { get; set; }

        public Guid LoanGuarantorAttachmentHistorySourceCustomerAccountId { get; set; }

        public Guid? LoanGuarantorAttachmentHistorySourceCustomerAccountLoanCaseId { get; set; }

        public Guid LoanGuarantorId { get; set; }

        public Guid LoanGuarantorCustomerId { get; set; }

        public Guid DestinationCustomerAccountId { get; set; }

        /// <summary>
        /// PrincipalAttached and InterestAttached are separate decimals; the class keeps no total.
        /// </summary>
        public decimal PrincipalAttached { get; set; }

        public decimal InterestAttached { get; set; }

        public string Remarks { get; set; }

        public int Status { get; set; }

        public Guid AccountAlertCustomerId { get; set; }

        public string AccountAlertPrimaryDescription { get; set; }

        public string AccountAlertSecondaryDescription { get; set; }

        public string AccountAlertReference { get; set; }

        public decimal AccountAlertTotalValue { get; set; }

        public DateTime CreatedDate { get; set; }

        public string DestinationCustomerAccountCustomerAccountTypeTargetProductDescription { get; set; }
    }
}
