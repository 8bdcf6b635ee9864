/*
 * Checks that replacing a customer's biometric exemption collection adds the new transaction codes
 * and removes the ones left out.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.RegistryModule.Services;
using Xunit;

namespace Tests.RegistryModule
{
    public class BiometricExemptionTests
    {
        [Fact]
        public void CollectionUpdateAddsTheNewAndRemovesTheDroppedExemptions()
        {
            var service = Fixture.Resolve<IBiometricExemptionAppService>();
            var customerId = Guid.NewGuid();

            // The first call stores codes 1 and 2 and the second sends 2 and 3, so the expected
            // result is 2 and 3, with code 1 dropped.
            service.UpdateBiometricExemptionCollection(customerId, new List<BiometricExemptionDTO> { new BiometricExemptionDTO { CustomerId = customerId, TransactionCode = 1 }, new BiometricExemptionDTO { CustomerId = customerId, TransactionCode = 2 } }, Fixture.ServiceHeader);
            service.UpdateBiometricExemptionCollection(customerId, new List<BiometricExemptionDTO> { new BiometricExemptionDTO { CustomerId = customerId, TransactionCode = 2 }, new BiometricExemptionDTO { CustomerId = customerId, TransactionCode = 3 } }, Fixture.ServiceHeader);

            var codes = service.FindBiometricExemptionCollection(customerId, Fixture.ServiceHeader).ConvertAll(x => x.TransactionCode);
            // Sorting removes any dependence on the order in which the service returns the
            // exemptions.
            codes.Sort();

            Assert.Equal(new List<int> { 2, 3 }, codes);
            // The lookup for the dropped code 1 must find nothing.
            Assert.Empty(service.FindBiometricExemptionCollection(customerId, 1, Fixture.ServiceHeader));
        }
    }
}
