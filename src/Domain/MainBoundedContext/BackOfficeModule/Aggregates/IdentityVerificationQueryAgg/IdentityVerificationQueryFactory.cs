/*
 * Creates an identity verification query with a new identity and the type, identity type and
 * number; every other field keeps its default.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.IdentityVerificationQueryAgg
{
    public static class IdentityVerificationQueryFactory
    {
        public static IdentityVerificationQuery CreateIdentityVerificationQuery(byte type, byte identityType, string identityNumber)
        {
            var identityVerificationQuery = new IdentityVerificationQuery();

            identityVerificationQuery.GenerateNewIdentity();

            identityVerificationQuery.Type = type;

            identityVerificationQuery.IdentityType = identityType;

            identityVerificationQuery.IdentityNumber = identityNumber;

            // Nothing is persisted here; the caller receives the new object.
            return identityVerificationQuery;
        }
    }
}
