/*
 * Builds a point-of-sale terminal entity by copying each argument onto its matching property, then
 * returns it with a newly generated identity.
 */
using System;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.PointOfSaleTerminalAgg
{
    public static class PointOfSaleTerminalFactory
    {
        public static PointOfSaleTerminal CreatePointOfSaleTerminal(Guid branchId, Guid tellerId, string description, string uniqueIdentifier, string msisdn)
        {
            var pointOfSaleTerminal = new PointOfSaleTerminal
            {
                BranchId = branchId,
                TellerId = tellerId,
                Description = description,
                UniqueIdentifier = uniqueIdentifier,
                MSISDN = msisdn
            };

            // This runs only once the properties are set, so the caller receives a terminal that
            // is already identified.
            pointOfSaleTerminal.GenerateNewIdentity();

            return pointOfSaleTerminal;
        }
    }
}
