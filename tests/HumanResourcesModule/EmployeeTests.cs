/*
 * Checks employee lookups and per-employee records, on employees set up through Seed. An employee
 * is found by customer and by name, and dependants are replaced as a list. Emergency contacts are
 * searched by relationship, and a second employee for the same customer is refused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Application.MainBoundedContext.HumanResourcesModule.Services;
using Xunit;

namespace Tests.HumanResourcesModule
{
    public class EmployeeTests
    {
        [Fact]
        public void EmployeeIsFoundByCustomerAndName()
        {
            // The Guid suffix makes the first name unique in the shared database, so the name
            // search returns exactly one match.
            var firstName = "Chebet" + Guid.NewGuid().ToString("N");
            var employee = Seed.Employee(firstName, Seed.Branch("Eldoret").Id);
            var service = Fixture.Resolve<IEmployeeAppService>();

            Assert.True(service.CustomerIsAdministrativeEmployee(employee.CustomerId, Fixture.ServiceHeader));
            Assert.Equal(employee.Id, service.FindEmployeeByCustomerId(employee.CustomerId, Fixture.ServiceHeader).Id);
            Assert.Equal(employee.Id, service.FindEmployees(firstName, 0, 0, 10, Fixture.ServiceHeader).PageCollection.Single().Id);
        }

        [Fact]
        public void DependantsAndEmergencyContactsAreKeptPerEmployeeAndReplaced()
        {
            var employee = Seed.Employee("Wanjiku", Seed.Branch("Nyeri").Id);
            var service = Fixture.Resolve<IEmployeeAppService>();

            service.AddNewEmployeeDependant(new EmployeeDependantDTO { EmployeeId = employee.Id, Name = "Achieng", Relationship = "Daughter" }, Fixture.ServiceHeader);
            var contact = service.AddNewEmployeeEmergencyContact(new EmployeeEmergencyContactDTO { EmployeeId = employee.Id, Name = "Otieno", Relationship = "Brother", MobileLine = "0711000000" }, Fixture.ServiceHeader);

            Assert.Equal("Achieng", service.FindEmployeeDependants(employee.Id, Fixture.ServiceHeader).Single().Name);
            // The lowercase search text matches the Brother relationship, while text matching
            // nothing saved returns an empty page.
            Assert.Equal(contact.Id, service.FindEmployeeEmergencyContacts(employee.Id, "brother", 0, 10, Fixture.ServiceHeader).PageCollection.Single().Id);
            Assert.Empty(service.FindEmployeeEmergencyContacts(employee.Id, "sister", 0, 10, Fixture.ServiceHeader).PageCollection);

            // The new list carries no employee ids; the test expects them tied to the id passed
            // and the earlier Achieng dropped, leaving only Akinyi and Baraka.
            Assert.True(service.UpdateEmployeeDependants(employee.Id, new List<EmployeeDependantDTO> { new EmployeeDependantDTO { Name = "Akinyi" }, new EmployeeDependantDTO { Name = "Baraka" } }, Fixture.ServiceHeader));
            Assert.Equal(new[] { "Akinyi", "Baraka" }, service.FindEmployeeDependants(employee.Id, Fixture.ServiceHeader).Select(x => x.Name).OrderBy(x => x));
        }

        [Fact]
        public void CustomerCannotBeTwoEmployees()
        {
            var employee = Seed.Employee("Kiprop", Seed.Branch("Kericho").Id);

            // A new employee reusing the existing one's customer, branch and designation is
            // refused by an exception.
            Assert.Throws<InvalidOperationException>(() => Fixture.Resolve<IEmployeeAppService>().AddNewEmployee(new EmployeeDTO { CustomerId = employee.CustomerId, BranchId = employee.BranchId, DesignationId = employee.DesignationId }, Fixture.ServiceHeader));
        }
    }
}
