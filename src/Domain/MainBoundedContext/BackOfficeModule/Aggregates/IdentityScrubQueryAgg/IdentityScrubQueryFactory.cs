/*
 * Creates an identity scrub query with a new identity and its request inputs. Status and every
 * returned detail stay at their defaults, so Status starts at 0.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.IdentityScrubQueryAgg
{
    public static class IdentityScrubQueryFactory
    {
        public static IdentityScrubQuery CreateIdentityScrubQuery(byte type, byte identityType, string identityNumber)
        {
            var identityScrubQuery = new IdentityScrubQuery();

            identityScrubQuery.GenerateNewIdentity();

            identityScrubQuery.Type = type;

            identityScrubQuery.IdentityType = identityType;

            identityScrubQuery.IdentityNumber = identityNumber;

            return identityScrubQuery;
        }
    }
}
