/*
 * One line of a substitution request: the existing guarantor, their customer, optional loan case
 * and amount guaranteed, plus the substitute customer and a reference. The module's comparer
 * treats two entries as equal when LoanGuarantorId and SubstituteCustomerId match.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class LoanGuarantorSubstitutionRequestEntryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid LoanGuarantorSubstitutionRequestId { get; set; }

        public Guid LoanGuarantorId { get; set; }

        public Guid LoanGuarantorCustomerId { get; set; }

        public Guid? LoanGuarantorLoanCaseId { get; set; }

        public decimal LoanGuarantorAmountGuaranteed { get; set; }

        public Guid SubstituteCustomerId { get; set; }

        public string Reference { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
