/*
 * Exercises the fingerprint register service against the test database. Each test seeds a customer
 * through Seed.Customer and creates one register for it, then reads back the specimens, the
 * preferred specimen or the acquisition history. Every call carries Fixture.ServiceHeader.
 */
using System;
using System.Linq;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.RegistryModule.Services;
using Xunit;

namespace Tests.RegistryModule
{
    public class FingerprintBiometricRegisterTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so this resolves the service
        /// once per test.
        /// </summary>
        private readonly IFingerprintBiometricRegisterAppService _service = Fixture.Resolve<IFingerprintBiometricRegisterAppService>();

        [Fact]
        public void NewRegisterHasOneSpecimenPerFingerAndYieldsThePreferredOne()
        {
            var customer = Seed.Customer("Fingerprinted");

            var register = _service.AddNewFingerprintBiometricRegister(new FingerprintBiometricRegisterDTO { CustomerId = customer.Id, PreferredFingerDigit = 7 }, Fixture.ServiceHeader);

            // Only digit 7 was given, yet ten specimens are expected, so adding the register is
            // expected to create one specimen per finger.
            Assert.Equal(10, _service.FindFingerprintSpecimens(register.Id, Fixture.ServiceHeader).Count);
            // The lookup goes by customer id rather than by register id, and the digit returned
            // must match the PreferredFingerDigit given at creation.
            Assert.Equal(7, _service.FindPreferredFingerprintSpecimen(customer.Id, Fixture.ServiceHeader).FingerDigit);
        }

        [Fact]
        public void SecondRegisterForTheCustomerIsRefused()
        {
            var customer = Seed.Customer("Registered");
            _service.AddNewFingerprintBiometricRegister(new FingerprintBiometricRegisterDTO { CustomerId = customer.Id, PreferredFingerDigit = 1 }, Fixture.ServiceHeader);

            // The different preferred digit does not matter here: a second register for the same
            // customer is expected to throw.
            Assert.Throws<InvalidOperationException>(() => _service.AddNewFingerprintBiometricRegister(new FingerprintBiometricRegisterDTO { CustomerId = customer.Id, PreferredFingerDigit = 2 }, Fixture.ServiceHeader));
        }

        [Fact]
        public void AcquisitionHistoryComesNewestFirst()
        {
            var register = _service.AddNewFingerprintBiometricRegister(new FingerprintBiometricRegisterDTO { CustomerId = Seed.Customer("Reacquired").Id, PreferredFingerDigit = 1 }, Fixture.ServiceHeader);
            _service.AddNewFingerprintAcquisitionHistory(new FingerprintAcquisitionHistoryDTO { FingerprintBiometricRegisterId = register.Id, Remarks = "First" }, Fixture.ServiceHeader);
            _service.AddNewFingerprintAcquisitionHistory(new FingerprintAcquisitionHistoryDTO { FingerprintBiometricRegisterId = register.Id, Remarks = "Second" }, Fixture.ServiceHeader);

            // Page index 0 and size 10 cover both entries, and the entry added last must come
            // first.
            Assert.Equal("Second", _service.FindFingerprintAcquisitionHistory(register.Id, 0, 10, Fixture.ServiceHeader).PageCollection.First().Remarks);
        }
    }
}
