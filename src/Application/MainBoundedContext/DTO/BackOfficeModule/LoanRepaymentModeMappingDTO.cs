/*
 * Links a repayment mode to an employer and a loan product by id.
 * LoanRepaymentModeMappingDTOEqualityComparer ignores Id and LoanRepaymentModeDescription.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class LoanRepaymentModeMappingDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid LoanRepaymentModeId { get; set; }

        public string LoanRepaymentModeDescription { get; set; }

        public Guid EmployerId { get; set; }

        public Guid LoanProductId { get; set; }
    }
}
