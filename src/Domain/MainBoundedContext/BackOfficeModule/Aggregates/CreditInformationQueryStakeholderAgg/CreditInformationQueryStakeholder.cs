/*
 * Records one stakeholder of a credit-information query as a byte identity type, an identity
 * number and a byte stakeholder type, linked by CreditInformationQueryId.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditInformationQueryStakeholderAgg
{
    public class CreditInformationQueryStakeholder : Entity
    {
        public Guid CreditInformationQueryId { get; set; }

        public byte IdentityType { get; set; }

        public string IdentityNumber { get; set; }

        public byte StakeholderType { get; set; }
    }
}
