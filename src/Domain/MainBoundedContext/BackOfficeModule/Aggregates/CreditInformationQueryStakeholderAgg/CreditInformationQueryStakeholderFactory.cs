/*
 * Creates a stakeholder row with a fresh identity and the four given values. Both byte codes are
 * stored as passed, with no check against any list of allowed values.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditInformationQueryStakeholderAgg
{
    public static class CreditInformationQueryStakeholderFactory
    {
        public static CreditInformationQueryStakeholder CreateCreditInformationQueryStakeholder(Guid creditInformationQueryId, byte identityType, string identityNumber, byte stakeholderType)
        {
            var creditInformationQueryStakeholder = new CreditInformationQueryStakeholder();

            // The identity is set first, so the row's own key differs from the parent query key
            // assigned next.
            creditInformationQueryStakeholder.GenerateNewIdentity();

            creditInformationQueryStakeholder.CreditInformationQueryId = creditInformationQueryId;

            creditInformationQueryStakeholder.IdentityType = identityType;

            creditInformationQueryStakeholder.IdentityNumber = identityNumber;

            creditInformationQueryStakeholder.StakeholderType = stakeholderType;

            return creditInformationQueryStakeholder;
        }
    }
}
