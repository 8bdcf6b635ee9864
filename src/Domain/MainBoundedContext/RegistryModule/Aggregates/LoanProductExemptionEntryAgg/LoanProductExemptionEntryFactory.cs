/*
 * Builds a LoanProductExemptionEntry that links an exemption to a customer with remarks, and
 * assigns its identity through the Entity base; only the ids are filled, and the navigation
 * properties are left unset.
 */
using System;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.LoanProductExemptionEntryAgg
{
    public static class LoanProductExemptionEntryFactory
    {
        public static LoanProductExemptionEntry CreateLoanProductExemptionEntry(Guid loanProductExemptionId, Guid customerId, string remarks)
        {
            var loanProductExemptionEntry = new LoanProductExemptionEntry { LoanProductExemptionId = loanProductExemptionId, CustomerId = customerId, Remarks = remarks };

            loanProductExemptionEntry.GenerateNewIdentity();

            return loanProductExemptionEntry;
        }
    }
}
