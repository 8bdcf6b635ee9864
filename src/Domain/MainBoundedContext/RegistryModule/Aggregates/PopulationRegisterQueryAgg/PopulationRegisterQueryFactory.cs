/*
 * Creates a PopulationRegisterQuery holding only branch, customer, identity details and remarks.
 * Status, responses, image ids and person fields keep their defaults, 0 or null.
 * GenerateNewIdentity is then called and the query is returned.
 */
using System;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.PopulationRegisterQueryAgg
{
    public static class PopulationRegisterQueryFactory
    {
        public static PopulationRegisterQuery CreatePopulationRegisterQuery(Guid branchId, Guid customerId, int identityType, string identityNumber, string identitySerialNumber, string remarks)
        {
            var populationRegisterQuery = new PopulationRegisterQuery
            {
                BranchId = branchId,
                CustomerId = customerId,
                IdentityType = identityType,
                IdentityNumber = identityNumber,
                IdentitySerialNumber = identitySerialNumber,
                Remarks = remarks
            };

            populationRegisterQuery.GenerateNewIdentity();

            return populationRegisterQuery;
        }
    }
}
