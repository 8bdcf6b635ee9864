/*
 * Pairs a customer id with an int transaction code to record a biometric exemption.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.BiometricExemptionAgg
{
    public class BiometricExemption : Entity
    {
        public Guid CustomerId { get; set; }

        public int TransactionCode { get; set; }
    }
}
