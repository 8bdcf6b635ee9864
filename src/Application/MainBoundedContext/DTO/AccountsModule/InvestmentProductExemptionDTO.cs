/*
 * Carries an exemption for an investment product at a branch, holding a maximum balance and an
 * appraisal multiplier along with membership class and employment sector ids.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class InvestmentProductExemptionDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid InvestmentProductId { get; set; }

        public Guid BranchId { get; set; }

        public decimal MaximumBalance { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        public decimal AppraisalMultiplier { get; set; }

        public Guid MembershipClassId { get; set; }

        public Guid EmploymentSectorId { get; set; }
    }
}
