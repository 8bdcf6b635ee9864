/*
 * Checks payroll number types and the payroll numbers that link customers to them. A type becomes
 * default only when it is sent back through the update with IsDefault set. Payroll numbers are
 * written for a customer as a list and then found by their reference text.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.RegistryModule.Services;
using Xunit;

namespace Tests.RegistryModule
{
    public class PayrollNumberTests
    {
        private readonly IPayrollNumberAppService _service = Fixture.Resolve<IPayrollNumberAppService>();

        [Fact]
        public void OnlyTheLastTypeMadeDefaultIsTheDefault()
        {
            var first = _service.AddNewPayrollNumberType(new PayrollNumberTypeDTO { Description = "Teachers Service" }, Fixture.ServiceHeader);
            var second = _service.AddNewPayrollNumberType(new PayrollNumberTypeDTO { Description = "Civil Service" }, Fixture.ServiceHeader);

            first.IsDefault = true;
            _service.UpdatePayrollNumberType(first, Fixture.ServiceHeader);
            // The test expects setting the flag on the second type to clear it on the first.
            second.IsDefault = true;
            _service.UpdatePayrollNumberType(second, Fixture.ServiceHeader);

            // The type updated last wins, so the order of the two updates matters.
            Assert.Equal(second.Id, _service.FindDefaultPayrollNumberType(Fixture.ServiceHeader).Id);
            Assert.False(_service.FindPayrollNumberType(first.Id, Fixture.ServiceHeader).IsDefault);
        }

        [Fact]
        public void PayrollNumbersOfACustomerAreFoundByReference()
        {
            var customer = Seed.Customer("Payrolled");
            var type = _service.AddNewPayrollNumberType(new PayrollNumberTypeDTO { Description = "County Service" }, Fixture.ServiceHeader);

            // The customer id is given both as the owner argument and inside the DTO.
            _service.UpdatePayrollNumbers(customer.Id, new List<PayrollNumberDTO> { new PayrollNumberDTO { CustomerId = customer.Id, PayrollNumberTypeId = type.Id, Reference = "PF-778" } }, Fixture.ServiceHeader);

            // Found by the reference alone, with no customer id; Single shows that only one
            // payroll number carries PF-778.
            var payrollNumber = Assert.Single(_service.FindPayrollNumbers("PF-778", Fixture.ServiceHeader));
            Assert.Equal(customer.Id, payrollNumber.CustomerId);
            // The type's description comes back on the payroll number, though the DTO sent in held
            // only the type id.
            Assert.Equal("County Service", payrollNumber.PayrollNumberTypeDescription);
        }
    }
}
