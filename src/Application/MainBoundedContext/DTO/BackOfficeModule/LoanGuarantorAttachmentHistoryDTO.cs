/*
 * Header record of a guarantor attachment against a source customer account: its customer,
 * nullable loan case id, principal and interest balances as decimals, creator, time and product
 * description.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class LoanGuarantorAttachmentHistoryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid SourceCustomerAccountId { get; set; }

        public Guid SourceCustomerAccountCustomerId { get; set; }

        public Guid? SourceCustomerAccountLoanCaseId { get; set; }

        public decimal PrincipalBalance { get; set; }

        public decimal InterestBalance { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        public string SourceCustomerAccountCustomerAccountTypeTargetProductDescription { get; set; }
    }
}
