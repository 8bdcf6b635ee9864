/*
 * A loan account attached to a loan case, held by case and customer-account ids and navigation
 * properties. It carries decimal principal, interest, penalty, carry-forward and clearance-charge
 * amounts and an optional partial principal offset.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanCaseAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.AttachedLoanAgg
{
    public class AttachedLoan : Entity
    {
        public Guid LoanCaseId { get; set; }

        public virtual LoanCase LoanCase { get; set; }

        public Guid CustomerAccountId { get; set; }

        public virtual CustomerAccount CustomerAccount { get; set; }

        public decimal PrincipalBalance { get; set; }

        public decimal InterestBalance { get; set; }

        public decimal PenaltyBalance { get; set; }

        public decimal CarryForwardsBalance { get; set; }

        public decimal ClearanceCharges { get; set; }

        public decimal? PartialPrincipalOffset { get; set; }
    }
}
