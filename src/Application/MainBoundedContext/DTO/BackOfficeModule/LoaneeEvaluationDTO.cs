/*
 * Groups five decimal figures used in evaluating a loanee; no value is derived from them in this
 * type.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class LoaneeEvaluationDTO : BindingModelBase
    {
        public decimal TotalShares { get; set; }

        public decimal CommittedShares { get; set; }

        public decimal GuaranteedOutstandingBalances { get; set; }

        public decimal AppraisalFactor { get; set; }

        public decimal OustandingBalancesDivisor { get; set; }
    }
}
