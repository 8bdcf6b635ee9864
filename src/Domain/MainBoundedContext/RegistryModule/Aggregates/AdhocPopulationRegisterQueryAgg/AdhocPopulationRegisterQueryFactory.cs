/*
 * Creates a population register query from the request details only, then assigns it a new
 * identity.
 */
using System;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.AdhocPopulationRegisterQueryAgg
{
    public static class AdhocPopulationRegisterQueryFactory
    {
        public static AdhocPopulationRegisterQuery CreateAdhocPopulationRegisterQuery(Guid branchId, Guid? alternateChannelActivationRequestId, int origin, int identityType, string identityNumber, string identitySerialNumber, string remarks)
        {
            // Status, the returned personal details, the image ids and the responses keep their
            // defaults (0 or null), so a new query passes the ThirdPartyResponse == null test of
            // the notifiable-queries filter.
            var adhocPopulationRegisterQuery = new AdhocPopulationRegisterQuery
            {
                BranchId = branchId,
                AlternateChannelActivationRequestId = alternateChannelActivationRequestId,
                Origin = origin,
                IdentityType = identityType,
                IdentityNumber = identityNumber,
                IdentitySerialNumber = identitySerialNumber,
                Remarks = remarks
            };

            adhocPopulationRegisterQuery.GenerateNewIdentity();

            return adhocPopulationRegisterQuery;
        }
    }
}
