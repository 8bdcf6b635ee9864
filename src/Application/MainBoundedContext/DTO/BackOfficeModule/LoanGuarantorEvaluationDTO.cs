/*
 * Result of checking whether a customer can guarantee a loan: share totals, guaranteed balances,
 * appraisal factors and guarantee counts, with CanGuarantee and a message. Nothing here derives
 * CanGuarantee from the other members; the caller sets it.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class LoanGuarantorEvaluationDTO : BindingModelBase
    {
        public decimal TotalShares { get; set; }

        public decimal CommittedShares { get; set; }

        public decimal GuaranteedOutstandingBalances { get; set; }

        public decimal AppraisalFactor { get; set; }

        public decimal LoaneeAppraisalFactor { get; set; }

        public decimal LoaneeOustandingBalancesDivisor { get; set; }

        public int MaximumGuarantees { get; set; }

        public int CurrentGuarantees { get; set; }

        public bool CanGuarantee { get; set; }

        public string CanGuaranteeValidationMessage { get; set; }
    }
}
