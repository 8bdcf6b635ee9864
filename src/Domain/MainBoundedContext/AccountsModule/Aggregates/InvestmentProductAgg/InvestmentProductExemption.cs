/*
 * Attaches to one investment product a maximum balance and an appraisal multiplier for a
 * combination of branch, membership class and employment sector; all three keys are non-nullable
 * Guids.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.InvestmentProductAgg
{
    public class InvestmentProductExemption : Entity
    {
        public Guid InvestmentProductId { get; set; }

        public virtual InvestmentProduct InvestmentProduct { get; set; }

        public Guid BranchId { get; set; }

        public Guid MembershipClassId { get; set; }

        public decimal MaximumBalance { get; set; }

        public decimal AppraisalMultiplier { get; set; }

        public Guid EmploymentSectorId { get; set; }
    }
}
