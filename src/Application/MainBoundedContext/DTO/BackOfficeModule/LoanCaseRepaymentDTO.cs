/*
 * Links a loan case to a repayment mode, copying the mode's credit type id and int-coded standing
 * order trigger, and holds principal and interest as separate decimals.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class LoanCaseRepaymentDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid LoanCaseId { get; set; }

        public Guid LoanRepaymentModeId { get; set; }

        public Guid LoanRepaymentModeCreditTypeId { get; set; }

        public int LoanRepaymentModeStandingOrderTrigger { get; set; }

        public decimal Principal { get; set; }

        public decimal Interest { get; set; }
    }
}
