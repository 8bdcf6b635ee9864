/*
 * Builds and stores the rows that the accounts tests depend on. Each helper passes a new entity to
 * Fixture.Add and returns what that call gives back. CustomerAccount chains the other helpers: it
 * seeds a branch through Tests.Seed.Branch, then a customer at that branch, then an account that
 * links the two. Every call to CustomerAccount therefore creates a fresh branch and customer.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.ChartOfAccountAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.PostingPeriodAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;
using Valrezo.EntityFramework.Interfaces;

namespace Tests.AccountsModule
{
    /// <summary>
    /// Rows that the accounts tests stand on: G/L accounts, members and their accounts.
    /// </summary>
    internal static class Seed
    {
        public static ChartOfAccount ChartOfAccount(string accountName, int accountCode)
        {
            return Fixture.Add(new ChartOfAccount { AccountName = accountName, AccountCode = accountCode, AccountCategory = 1 });
        }

        public static PostingPeriod PostingPeriod(string description)
        {
            // The period runs from 1 January to 31 December of the year the test runs in, so any
            // date taken from DateTime.Today falls inside it.
            return Fixture.Add(new PostingPeriod { Description = description, Duration = new Duration(new DateTime(DateTime.Today.Year, 1, 1), new DateTime(DateTime.Today.Year, 12, 31)) });
        }

        public static Customer Customer(string firstName, Guid branchId)
        {
            var individual = new Individual(0, 0, 0, firstName, "Member", null, 0, 0, null, null, 0, 0, null, 0, null, 0, null, 0);

            return Fixture.Add(CustomerFactory.CreateCustomer(branchId, null, null, null, null, null, null, null, null, null, null, null, individual, null, new Address(null, null, null, null, null, null, null, "0700000000"), null, null, null));
        }

        public static CustomerAccount CustomerAccount(string firstName, int productCode = 1)
        {
            // The branch description is built from the first name, for example "Branch of
            // Benefactor", so different callers get differently named branches.
            var branch = Tests.Seed.Branch("Branch of " + firstName);
            var customer = Customer(firstName, branch.Id);

            // productCode defaults to 1. StandingOrderTests overrides it with ProductCode.Loan for
            // the beneficiary account.
            return Fixture.Add(CustomerAccountFactory.CreateCustomerAccount(customer.Id, branch.Id, null, productCode, Guid.NewGuid(), 1, 1, null));
        }
    }
}
