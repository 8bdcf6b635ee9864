using System;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Application.MainBoundedContext.HumanResourcesModule.Services;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.BranchAgg;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.DesignationAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;
using Valrezo.EntityFramework.Interfaces;

namespace Tests
{
    /// <summary>
    /// Rows that the administration and human resources tests stand on: branches, designations and employees.
    /// </summary>
    internal static class Seed
    {
        public static Branch Branch(string description)
        {
            return Fixture.Add(new Branch { Description = description });
        }

        public static EmployeeDTO Employee(string firstName, Guid branchId)
        {
            var individual = new Individual(0, 0, 0, firstName, "Test", null, 0, 0, null, null, 0, 0, null, 0, null, 0, null, 0);
            var customer = Fixture.Add(CustomerFactory.CreateCustomer(branchId, null, null, null, null, null, null, null, null, null, null, null, individual, null, new Address(null, null, null, null, null, null, null, "0700000000"), null, null, null));
            var designation = Fixture.Add(new Designation { Description = "Officer" });

            return Fixture.Resolve<IEmployeeAppService>().AddNewEmployee(new EmployeeDTO { CustomerId = customer.Id, BranchId = branchId, DesignationId = designation.Id }, Fixture.ServiceHeader);
        }
    }
}
