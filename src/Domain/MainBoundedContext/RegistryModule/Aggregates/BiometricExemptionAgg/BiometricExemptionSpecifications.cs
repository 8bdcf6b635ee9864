/*
 * Filters exemptions by customer, or by customer and transaction code together, so callers can
 * list a customer's exemptions or look up one code.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.BiometricExemptionAgg
{
    public static class BiometricExemptionSpecifications
    {
        public static Specification<BiometricExemption> BiometricExemptionWithCustomerId(Guid customerId)
        {
            return new DirectSpecification<BiometricExemption>(c => c.CustomerId == customerId);
        }

        public static Specification<BiometricExemption> BiometricExemptionWithCustomerIdAndTransactionCode(Guid customerId, int transactionCode)
        {
            // An empty result for this filter means no exemption is recorded for that customer and
            // code.
            return new DirectSpecification<BiometricExemption>(c => c.CustomerId == customerId && c.TransactionCode == transactionCode);
        }
    }
}
