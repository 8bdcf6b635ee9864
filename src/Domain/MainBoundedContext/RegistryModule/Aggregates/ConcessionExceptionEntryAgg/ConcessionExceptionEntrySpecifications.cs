/*
 * Filters concession exception entries in three ways: by customer, by customer and exception, or
 * by customer and the exception's credit type. It also searches the entries of one exception by
 * text. The credit type filter reaches through the ConcessionException navigation and the text
 * search reaches through Customer, so both read those related entities from the entry.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.ConcessionExceptionEntryAgg
{
    public static class ConcessionExceptionEntrySpecifications
    {
        public static Specification<ConcessionExceptionEntry> ConcessionExceptionEntryWithCustomerId(Guid customerId)
        {
            return new DirectSpecification<ConcessionExceptionEntry>(c => c.CustomerId == customerId);
        }

        public static Specification<ConcessionExceptionEntry> ConcessionExceptionEntryWithCustomerIdAndConcessionExceptionId(Guid customerId, Guid concessionExceptionId)
        {
            return new DirectSpecification<ConcessionExceptionEntry>(c => c.CustomerId == customerId && c.ConcessionExceptionId == concessionExceptionId);
        }

        public static Specification<ConcessionExceptionEntry> ConcessionExceptionEntryWithCustomerIdAndCreditTypeId(Guid customerId, Guid creditTypeId)
        {
            return new DirectSpecification<ConcessionExceptionEntry>(c => c.CustomerId == customerId && c.ConcessionException.CreditTypeId == creditTypeId);
        }

        public static Specification<ConcessionExceptionEntry> ConcessionExceptionEntryWithConcessionExceptionId(Guid concessionExceptionId, string text, int customerFilter)
        {
            Specification<ConcessionExceptionEntry> specification = new DirectSpecification<ConcessionExceptionEntry>(c => c.ConcessionExceptionId == concessionExceptionId);

            // Without usable text, the result is the exception id match alone.
            if (!string.IsNullOrWhiteSpace(text))
            {
                text = text.Trim().ToLower();

                // The &= narrows the id match. An entry must belong to the exception and contain
                // the lowered text in one of these: its remarks, the individual's first or last
                // name or identity card number, or the non-individual's description. For example,
                // " ANN " becomes "ann" and matches remarks "Annual waiver".
                specification &= new DirectSpecification<ConcessionExceptionEntry>(c => c.Remarks.ToLower().Contains(text)
                    || c.Customer.Individual.FirstName.ToLower().Contains(text)
                    || c.Customer.Individual.LastName.ToLower().Contains(text)
                    || c.Customer.Individual.IdentityCardNumber.ToLower().Contains(text)
                    || c.Customer.NonIndividual.Description.ToLower().Contains(text));
            }

            return specification;
        }
    }
}
