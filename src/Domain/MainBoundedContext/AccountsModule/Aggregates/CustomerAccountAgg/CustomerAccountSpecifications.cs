/*
 * Builds query filters over customer accounts. Accounts can be selected by customer, by target
 * product, by sets of product codes or target products, by product code and status with an
 * optional text search, or by the four numbers that identify an account. Each filter is a
 * DirectSpecification over a lambda, and the text search is joined on with the Specification &
 * operator.
 */
using System;
using System.Linq;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg
{
    public static class CustomerAccountSpecifications
    {
        public static Specification<CustomerAccount> CustomerAccountWithCustomerId(Guid customerId)
        {
            return new DirectSpecification<CustomerAccount>(c => c.CustomerId == customerId);
        }

        public static Specification<CustomerAccount> CustomerAccountWithCustomerIdAndTargetProductId(Guid customerId, Guid targetProductId)
        {
            return new DirectSpecification<CustomerAccount>(c => c.CustomerId == customerId && c.CustomerAccountTypeTargetProductId == targetProductId);
        }

        public static Specification<CustomerAccount> CustomerAccountWithCustomerIdAndProductCodes(Guid customerId, int[] productCodes)
        {
            // A null array becomes an empty one, so the filter then matches no account instead of
            // calling Contains on null.
            var codes = productCodes ?? new int[0];

            return new DirectSpecification<CustomerAccount>(c => c.CustomerId == customerId && codes.Contains(c.CustomerAccountTypeProductCode));
        }

        public static Specification<CustomerAccount> CustomerAccountWithCustomerIdAndTargetProductIds(Guid customerId, Guid[] targetProductIds)
        {
            // Same null handling as above: a null array yields an empty set, so nothing matches.
            var ids = targetProductIds ?? new Guid[0];

            return new DirectSpecification<CustomerAccount>(c => c.CustomerId == customerId && ids.Contains(c.CustomerAccountTypeTargetProductId));
        }

        public static Specification<CustomerAccount> CustomerAccountWithTargetProductId(Guid targetProductId)
        {
            return new DirectSpecification<CustomerAccount>(c => c.CustomerAccountTypeTargetProductId == targetProductId);
        }

        /// <summary>
        /// Accounts of a product code and status whose customer's names, identity card or
        /// reference match the text (every account when the text is empty).
        /// </summary>
        public static Specification<CustomerAccount> CustomerAccountWithProductCodeAndStatus(int productCode, int status, string text)
        {
            // The product code and status conditions always apply, and the text test is added only
            // when the text is not blank.
            Specification<CustomerAccount> specification = new DirectSpecification<CustomerAccount>(c => c.CustomerAccountTypeProductCode == productCode && c.Status == status);

            // The text is used as given, without trimming or lowering. It is searched for in the
            // individual's first name, last name and identity card number, the non-individual's
            // description, and the account's Reference1.
            if (!string.IsNullOrWhiteSpace(text))
                specification &= new DirectSpecification<CustomerAccount>(c => c.Customer.Individual.FirstName.Contains(text) || c.Customer.Individual.LastName.Contains(text)
                    || c.Customer.Individual.IdentityCardNumber.Contains(text) || c.Customer.NonIndividual.Description.Contains(text) || c.Reference1.Contains(text));

            return specification;
        }

        public static Specification<CustomerAccount> CustomerAccountWithCustomerSerialNumber(int customerSerialNumber, int productCode, int targetProductCode, int sequenceNumber)
        {
            // All four numbers must match together: the customer's serial number plus the product
            // code, target product code and sequence number.
            return new DirectSpecification<CustomerAccount>(c => c.Customer.SerialNumber == customerSerialNumber && c.CustomerAccountTypeProductCode == productCode
                && c.CustomerAccountTypeTargetProductCode == targetProductCode && c.CustomerAccountTypeSequenceNumber == sequenceNumber);
        }
    }
}
