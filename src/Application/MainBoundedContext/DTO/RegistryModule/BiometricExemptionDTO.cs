/*
 * Carries one biometric exemption record between layers, tying a customer to a transaction code,
 * with the audit fields of who created it and when.
 */
using System;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class BiometricExemptionDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid CustomerId { get; set; }

        public int TransactionCode { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
