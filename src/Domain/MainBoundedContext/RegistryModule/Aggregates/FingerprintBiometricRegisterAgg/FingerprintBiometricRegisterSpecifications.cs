/*
 * Query filters for fingerprint registers: match everything, match by customer Id, and a
 * case-insensitive text search. The search covers the register's remarks and the linked customer's
 * names, identity card number and non-individual description.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.FingerprintBiometricRegisterAgg
{
    public static class FingerprintBiometricRegisterSpecifications
    {
        public static Specification<FingerprintBiometricRegister> DefaultSpec()
        {
            return new TrueSpecification<FingerprintBiometricRegister>();
        }

        public static Specification<FingerprintBiometricRegister> FingerprintBiometricRegisterWithCustomerId(Guid customerId)
        {
            return new DirectSpecification<FingerprintBiometricRegister>(c => c.CustomerId == customerId);
        }

        public static Specification<FingerprintBiometricRegister> FingerprintBiometricRegisterFullText(string text, int customerFilter)
        {
            // Blank or null text falls back to DefaultSpec, which matches every register.
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            text = text.Trim().ToLower();

            // The search reaches through the Customer navigation, so both Individual and
            // NonIndividual fields are searched. A register matches if any one field contains the
            // trimmed, lowercased text.
            return new DirectSpecification<FingerprintBiometricRegister>(c => c.Remarks.ToLower().Contains(text)
                || c.Customer.Individual.FirstName.ToLower().Contains(text)
                || c.Customer.Individual.LastName.ToLower().Contains(text)
                || c.Customer.Individual.IdentityCardNumber.ToLower().Contains(text)
                || c.Customer.NonIndividual.Description.ToLower().Contains(text));
        }
    }
}
