/*
 * Builds a collection from its account, terminal, description, reference and address, then gives
 * it an identity; Code and both alert flags keep their defaults, and it starts unlocked.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.MobileToBankCollectionAgg
{
    public static class MobileToBankCollectionFactory
    {
        public static MobileToBankCollection CreateMobileToBankCollection(Guid customerAccountId, Guid mobileToBankTerminalId, string description, string reference, Address address)
        {
            var mobileToBankCollection = new MobileToBankCollection
            {
                CustomerAccountId = customerAccountId,
                MobileToBankTerminalId = mobileToBankTerminalId,
                Description = description,
                Reference = reference,
                Address = address
            };

            // The identity is generated on the fully built object, just before it is returned.
            mobileToBankCollection.GenerateNewIdentity();

            return mobileToBankCollection;
        }
    }
}
