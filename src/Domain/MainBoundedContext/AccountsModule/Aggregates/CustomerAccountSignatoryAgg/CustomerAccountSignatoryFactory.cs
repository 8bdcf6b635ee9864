/*
 * Builds a signatory for a customer account from the caller's values and gives it an identity
 * before returning it. The numeric codes for salutation, identity card type, gender and
 * relationship are stored as given, with no range check. The Address value object is assigned as
 * passed.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountSignatoryAgg
{
    public static class CustomerAccountSignatoryFactory
    {
        public static CustomerAccountSignatory CreateCustomerAccountSignatory(Guid customerAccountId, int salutation, string firstName, string lastName, int identityCardType, string identityCardNumber, int gender, int relationship, Address address, string remarks)
        {
            var customerAccountSignatory = new CustomerAccountSignatory
            {
                CustomerAccountId = customerAccountId,
                Salutation = salutation,
                FirstName = firstName,
                LastName = lastName,
                IdentityCardType = identityCardType,
                IdentityCardNumber = identityCardNumber,
                Gender = gender,
                Relationship = relationship,
                Address = address,
                Remarks = remarks
            };

            // Runs last, so callers get a signatory that already has its identity.
            customerAccountSignatory.GenerateNewIdentity();

            return customerAccountSignatory;
        }
    }
}
