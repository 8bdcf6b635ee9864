/*
 * Supplies filters over exemption entries: by customer, by customer and exemption, by customer and
 * the exemption's loan product, and a listing within one exemption that text can narrow across
 * remarks and customer details.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.LoanProductExemptionEntryAgg
{
    public static class LoanProductExemptionEntrySpecifications
    {
        public static Specification<LoanProductExemptionEntry> LoanProductExemptionEntryWithCustomerId(Guid customerId)
        {
            return new DirectSpecification<LoanProductExemptionEntry>(c => c.CustomerId == customerId);
        }

        public static Specification<LoanProductExemptionEntry> LoanProductExemptionEntryWithCustomerIdAndLoanProductExemptionId(Guid customerId, Guid loanProductExemptionId)
        {
            return new DirectSpecification<LoanProductExemptionEntry>(c => c.CustomerId == customerId && c.LoanProductExemptionId == loanProductExemptionId);
        }

        public static Specification<LoanProductExemptionEntry> LoanProductExemptionEntryWithCustomerIdAndLoanProductId(Guid customerId, Guid loanProductId)
        {
            // Reaches the loan product through the LoanProductExemption navigation, so an entry
            // matches when its exemption points at that product; the entry itself stores no
            // product id.
            return new DirectSpecification<LoanProductExemptionEntry>(c => c.CustomerId == customerId && c.LoanProductExemption.LoanProductId == loanProductId);
        }

        public static Specification<LoanProductExemptionEntry> LoanProductExemptionEntryWithLoanProductExemptionId(Guid loanProductExemptionId, string text, int customerFilter)
        {
            // The exemption id filter is always the base, and text only narrows it further.
            Specification<LoanProductExemptionEntry> specification = new DirectSpecification<LoanProductExemptionEntry>(c => c.LoanProductExemptionId == loanProductExemptionId);

            // With null or blank text the exemption filter is returned on its own.
            if (!string.IsNullOrWhiteSpace(text))
            {
                // Trimmed and lowercased once, so " AB12 " becomes "ab12" and matches an identity
                // card number "XAB123" in any case.
                text = text.Trim().ToLower();

                // Joined to the exemption filter through the specification &= operator; a match in
                // any one of remarks, individual names, identity card number or non-individual
                // description is enough.
                specification &= new DirectSpecification<LoanProductExemptionEntry>(c => c.Remarks.ToLower().Contains(text)
                    || c.Customer.Individual.FirstName.ToLower().Contains(text)
                    || c.Customer.Individual.LastName.ToLower().Contains(text)
                    || c.Customer.Individual.IdentityCardNumber.ToLower().Contains(text)
                    || c.Customer.NonIndividual.Description.ToLower().Contains(text));
            }

            return specification;
        }
    }
}
