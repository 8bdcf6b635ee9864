/*
 * Pairs one existing guarantor with the customer proposed to replace it within a substitution
 * request, plus a reference. The request and the guarantor have navigation properties; the
 * substitute customer is held only as an id.
 */
using System;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanGuarantorAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanGuarantorSubstitutionRequestAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanGuarantorSubstitutionRequestEntryAgg
{
    public class LoanGuarantorSubstitutionRequestEntry : Entity
    {
        public Guid LoanGuarantorSubstitutionRequestId { get; set; }

        public virtual LoanGuarantorSubstitutionRequest LoanGuarantorSubstitutionRequest { get; set; }

        public Guid LoanGuarantorId { get; set; }

        public virtual LoanGuarantor LoanGuarantor { get; set; }

        public Guid SubstituteCustomerId { get; set; }

        public string Reference { get; set; }
    }
}
