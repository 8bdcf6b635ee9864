/*
 * Records one guarantor reported for a credit-information query as an account number and identity
 * number, linked back by CreditInformationQueryId.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditInformationQueryGuarantorAgg
{
    public class CreditInformationQueryGuarantor : Entity
    {
        public Guid CreditInformationQueryId { get; set; }

        public string AccountNumber { get; set; }

        public string IdentityNumber { get; set; }
    }
}
