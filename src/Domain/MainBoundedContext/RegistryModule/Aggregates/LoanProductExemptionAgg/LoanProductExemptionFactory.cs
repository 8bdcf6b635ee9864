/*
 * Builds a LoanProductExemption from a loan product id and a description, then assigns its
 * identity through the Entity base before returning it.
 */
using System;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.LoanProductExemptionAgg
{
    public static class LoanProductExemptionFactory
    {
        public static LoanProductExemption CreateLoanProductExemption(Guid loanProductId, string description)
        {
            var loanProductExemption = new LoanProductExemption { LoanProductId = loanProductId, Description = description };

            loanProductExemption.GenerateNewIdentity();

            return loanProductExemption;
        }
    }
}
