/*
 * Records one guarantor linked to a credit information query, by account number and identity
 * number.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class CreditInformationQueryGuarantorDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid CreditInformationQueryId { get; set; }

        public string AccountNumber { get; set; }

        public string IdentityNumber { get; set; }
    }
}
