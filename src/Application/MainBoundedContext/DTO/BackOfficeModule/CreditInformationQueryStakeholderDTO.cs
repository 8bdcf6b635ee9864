/*
 * Records one stakeholder of a credit information query by identity number, with identity and
 * stakeholder types stored as byte codes.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class CreditInformationQueryStakeholderDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid CreditInformationQueryId { get; set; }

        public byte IdentityType { get; set; }

        public string IdentityNumber { get; set; }

        public byte StakeholderType { get; set; }
    }
}
