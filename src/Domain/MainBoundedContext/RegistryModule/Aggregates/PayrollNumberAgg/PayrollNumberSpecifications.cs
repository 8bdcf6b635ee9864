/*
 * Filters payroll numbers by customer, by exact reference, by type and reference together, or by a
 * case-insensitive search across the reference, the remarks, and the owning customer's names,
 * identity card number and description.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.PayrollNumberAgg
{
    public static class PayrollNumberSpecifications
    {
        public static Specification<PayrollNumber> PayrollNumberWithCustomerId(Guid customerId)
        {
            return new DirectSpecification<PayrollNumber>(c => c.CustomerId == customerId);
        }

        public static Specification<PayrollNumber> PayrollNumberWithReference(string reference)
        {
            // Exact comparison, unlike the full-text search, which lowercases both sides.
            return new DirectSpecification<PayrollNumber>(c => c.Reference == reference);
        }

        public static Specification<PayrollNumber> PayrollNumberWithNumberTypeAndReference(Guid? payrollNumberTypeId, string reference)
        {
            return new DirectSpecification<PayrollNumber>(c => c.PayrollNumberTypeId == payrollNumberTypeId && c.Reference == reference);
        }

        public static Specification<PayrollNumber> PayrollNumberFullText(string text, int payrollNumberFilter)
        {
            // Null or blank text matches every payroll number.
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<PayrollNumber>();

            // Trimmed and lowercased once, so " PN0 " becomes "pn0" and matches the reference
            // "PN001".
            text = text.Trim().ToLower();

            // A match in any one field is enough; the customer fields are reached through the
            // Customer navigation.
            return new DirectSpecification<PayrollNumber>(c => c.Reference.ToLower().Contains(text)
                || c.Remarks.ToLower().Contains(text)
                || c.Customer.Individual.FirstName.ToLower().Contains(text)
                || c.Customer.Individual.LastName.ToLower().Contains(text)
                || c.Customer.Individual.IdentityCardNumber.ToLower().Contains(text)
                || c.Customer.NonIndividual.Description.ToLower().Contains(text));
        }
    }
}
