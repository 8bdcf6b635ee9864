/*
 * Creates an emolument type from the given account, description, ownership, amount and autowire
 * values and calls GenerateNewIdentity. IsActive and IsLocked are not set here, so a caller
 * wanting the new type active calls Activate.
 */
using System;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.EmolumentTypeAgg
{
    public static class EmolumentTypeFactory
    {
        public static EmolumentType CreateEmolumentType(Guid chartOfAccountId, string description, int transactionOwnership, decimal amount, int autowireMedium, bool autowire)
        {
            var emolumentType = new EmolumentType
            {
                ChartOfAccountId = chartOfAccountId,
                Description = description,
                TransactionOwnership = transactionOwnership,
                Amount = amount,
                AutowireMedium = autowireMedium,
                Autowire = autowire
            };

            emolumentType.GenerateNewIdentity();

            return emolumentType;
        }
    }
}
