/*
 * Represents a guarantor substitution request for one customer at a branch, holding remarks and a
 * status byte.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanGuarantorSubstitutionRequestAgg
{
    public class LoanGuarantorSubstitutionRequest : Entity
    {
        public Guid BranchId { get; set; }

        public Guid CustomerId { get; set; }

        public string Remarks { get; set; }

        public byte Status { get; set; }
    }
}
