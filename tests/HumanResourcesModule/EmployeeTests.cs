using System;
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
            var firstName = "Chebet" + Guid.NewGuid().ToString("N");
            var employee = Seed.Employee(firstName, Seed.Branch("Eldoret").Id);
            var service = Fixture.Resolve<IEmployeeAppService>();

            Assert.True(service.CustomerIsAdministrativeEmployee(employee.CustomerId, Fixture.ServiceHeader));
            Assert.Equal(employee.Id, service.FindEmployeeByCustomerId(employee.CustomerId, Fixture.ServiceHeader).Id);
            Assert.Equal(employee.Id, service.FindEmployees(firstName, 0, 0, 10, Fixture.ServiceHeader).PageCollection.Single().Id);
        }

        [Fact]
        public void CustomerCannotBeTwoEmployees()
        {
            var employee = Seed.Employee("Kiprop", Seed.Branch("Kericho").Id);

            Assert.Throws<InvalidOperationException>(() => Fixture.Resolve<IEmployeeAppService>().AddNewEmployee(new EmployeeDTO { CustomerId = employee.CustomerId, BranchId = employee.BranchId, DesignationId = employee.DesignationId }, Fixture.ServiceHeader));
        }
    }
}
