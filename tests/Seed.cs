/*
 * Holds the seed helpers for the wider tests: Seed adds branches and employees, and Seeded gives
 * the fixed ids of the rows that the seed script loads. An employee takes two steps: a customer is
 * stored through Fixture.Add, then an employee is added through the service for that customer with
 * the seeded designation.
 */
using System;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Application.MainBoundedContext.HumanResourcesModule.Services;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.BranchAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;
using Valrezo.EntityFramework.Interfaces;

namespace Tests
{
    /// <summary>
    /// Rows that the administration and human resources tests stand on: branches and employees.
    /// </summary>
    internal static class Seed
    {
        /// <summary>
        /// Stores a branch with only its description set and returns it, id included.
        /// </summary>
        public static Branch Branch(string description)
        {
            return Fixture.Add(new Branch { Description = description });
        }

        /// <summary>
        /// Each call creates a new customer on the given branch and then makes it an employee; the
        /// returned DTO is the one the service gives back.
        /// </summary>
        public static EmployeeDTO Employee(string firstName, Guid branchId)
        {
            var individual = new Individual(0, 0, 0, firstName, "Test", null, 0, 0, null, null, 0, 0, null, 0, null, 0, null, 0);
            // The customer is stored first, since the employee below refers to it by CustomerId.
            var customer = Fixture.Add(CustomerFactory.CreateCustomer(branchId, null, null, null, null, null, null, null, null, null, null, null, individual, null, new Address(null, null, null, null, null, null, null, "0700000000"), null, null, null));

            // Every employee made here gets the seeded designation.
            return Fixture.Resolve<IEmployeeAppService>().AddNewEmployee(new EmployeeDTO { CustomerId = customer.Id, BranchId = branchId, DesignationId = Seeded.DesignationId }, Fixture.ServiceHeader);
        }
    }

    /// <summary>
    /// The rows that Seed.sql loads into every new database, by their fixed ids.
    /// </summary>
    internal static class Seeded
    {
        /// <summary>
        /// Each field is built through Id, so its last digits are its number: BranchId ends in
        /// 000000000002.
        /// </summary>
        public static readonly Guid BranchId = Id(2);
        public static readonly Guid PostingPeriodId = Id(3);
        public static readonly Guid NumberingSeriesId = Id(4);
        public static readonly Guid SavingsProductId = Id(21);
        public static readonly Guid InvestmentProductId = Id(22);
        public static readonly Guid LoanProductId = Id(23);
        public static readonly Guid CommissionId = Id(31);
        public static readonly Guid TellerId = Id(41);
        public static readonly Guid TreasuryId = Id(42);
        public static readonly Guid BankLinkageId = Id(43);
        public static readonly Guid DesignationId = Id(51);
        public static readonly Guid LeaveTypeId = Id(52);
        public static readonly Guid AssetTypeId = Id(53);
        public static readonly Guid DebitTypeId = Id(54);
        public static readonly Guid CustomerId = Id(61);
        public static readonly Guid CustomerAccountId = Id(62);
        public static readonly Guid AssetId = Id(70);
        public static readonly Guid BrokerRequestId = Id(71);
        public static readonly Guid MediaId = Id(83);
        public static readonly Guid CustomerDocumentId = Id(84);
        public const string CardNumber = "5000000000000001";

        /// <summary>
        /// A seeded row's id, or a seeded G/L account's by its account code: the number in the id's last digits.
        /// </summary>
        public static Guid Id(int number)
        {
            // D12 pads the number with zeros to the twelve digits of the Guid's last group: Id(21)
            // gives 00000000-0000-0000-0000-000000000021. A negative number adds a minus sign, and
            // the Guid constructor then throws a FormatException.
            return new Guid("00000000-0000-0000-0000-" + number.ToString("D12"));
        }
    }
}
