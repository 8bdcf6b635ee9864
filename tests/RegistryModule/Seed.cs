/*
 * Builds customer rows through the domain factory and stores them with Fixture.Add, so registry
 * tests get a persisted customer without a customer service call.
 */
using System;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;
using Valrezo.EntityFramework.Interfaces;

namespace Tests.RegistryModule
{
    /// <summary>
    /// Rows that the registry tests stand on but that no registry service adds.
    /// </summary>
    internal static class Seed
    {
        /// <summary>
        /// Every argument but the first name is optional; without a branch id, each call gets its
        /// own random branch.
        /// </summary>
        public static Customer Customer(string firstName, string identityCardNumber = null, Guid? membershipClassId = null, int serialNumber = 0, int memberNumber = 0, Guid? branchId = null)
        {
            var individual = new Individual(0, 0, 0, firstName, "Member", null, 0, 0, identityCardNumber, null, 0, 0, null, 0, null, 0, null, 0);

            var customer = CustomerFactory.CreateCustomer(branchId ?? Guid.NewGuid(), null, null, null, null, null, null, membershipClassId, null, null, null, null, individual, null, new Address(null, null, null, null, null, null, null, "0711000000"), null, null, null);
            // Serial and member numbers are set on the created customer and default to 0.
            customer.SerialNumber = serialNumber;
            customer.MemberNumber = memberNumber;

            // Returns the stored entity so that callers can use its Id.
            return Fixture.Add(customer);
        }
    }
}
