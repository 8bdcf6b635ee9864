/*
 * Creates a guarantor row with a fresh identity and the three given values, unchecked, so null
 * numbers are stored as null.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditInformationQueryGuarantorAgg
{
    public static class CreditInformationQueryGuarantorFactory
    {
        public static CreditInformationQueryGuarantor CreateCreditInformationQueryGuarantor(Guid creditInformationQueryId, string accountNumber, string identityNumber)
        {
            var creditInformationQueryGuarantor = new CreditInformationQueryGuarantor();

            // The identity is set first, so the returned row has its own key apart from the parent
            // query key set next.
            creditInformationQueryGuarantor.GenerateNewIdentity();

            creditInformationQueryGuarantor.CreditInformationQueryId = creditInformationQueryId;

            creditInformationQueryGuarantor.AccountNumber = accountNumber;

            creditInformationQueryGuarantor.IdentityNumber = identityNumber;

            return creditInformationQueryGuarantor;
        }
    }
}
