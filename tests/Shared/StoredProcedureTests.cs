/*
 * Posts a deposit of 1000 and a withdrawal of 300 against one savings account, then saves both
 * journals in one call. It then asks the aging analysis service to fill the starting and current
 * balances of a standing order whose beneficiary is that account. The balances are read back from
 * the same DTO that was passed in.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.BackOfficeModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.Services;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.SavingsProductAgg;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.BranchAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.MainBoundedContext.ValueObjects;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.Shared
{
    public class StoredProcedureTests
    {
        [Fact]
        public void AgingAnalysisReadsTheSavingsBalancesThatThePostingsMake()
        {
            var cash = PostingTests.NewChartOfAccount(1101, "Cash");
            var savings = PostingTests.NewChartOfAccount(2101, "Savings Control");
            var savingsProduct = Fixture.Add(new SavingsProduct { Code = 9101, Description = "Holiday Savings", ChartOfAccountId = savings.Id });
            var branch = Fixture.Add(new Branch { Code = 11, Description = "Town" });
            var customer = Fixture.Add(CustomerFactory.CreateCustomer(branch.Id, null, null, null, null, null, null, null, null, null, null, null, new Individual(0, 0, 0, "John", "Doe", null, 0, 0, "87654321", null, 0, 0, null, 0, null, 0, null, 0), null, null, DateTime.Today, null, null));
            // The account is tied to the savings product by its product code and target product
            // id, the same pair the standing order names below.
            var customerAccountDTO = Fixture.Resolve<ICustomerAccountAppService>().AddNewCustomerAccount(new CustomerAccountDTO { CustomerId = customer.Id, BranchId = branch.Id, CustomerAccountTypeProductCode = (int)ProductCode.Savings, CustomerAccountTypeTargetProductId = savingsProduct.Id }, Fixture.ServiceHeader);
            var posting = Fixture.Resolve<IJournalEntryPostingService>();
            // The deposit is dated two days back and the withdrawal today, on either side of the
            // standing order's start date.
            var deposit = JournalFactory.CreateJournal(null, Guid.NewGuid(), branch.Id, null, 1000m, "Deposit", "Test", "REF", 0, 0, DateTime.Today.AddDays(-2), Fixture.ServiceHeader);
            // The customer account goes in the slot on the savings side: third argument when
            // savings comes first, fourth when it comes second.
            posting.PerformDoubleEntry(deposit, savings.Id, cash.Id, customerAccountDTO, null);
            var withdrawal = JournalFactory.CreateJournal(null, Guid.NewGuid(), branch.Id, null, 300m, "Withdrawal", "Test", "REF", 0, 0, DateTime.Today, Fixture.ServiceHeader);
            posting.PerformDoubleEntry(withdrawal, cash.Id, savings.Id, null, customerAccountDTO);
            // Both journals are stored together before anything is read back, so the aging
            // analysis sees both postings.
            posting.BulkSave(Fixture.ServiceHeader, null, new List<Journal> { deposit, withdrawal });
            var standingOrderDTO = new StandingOrderDTO
            {
                BeneficiaryCustomerAccountId = customerAccountDTO.Id,
                BeneficiaryCustomerAccountCustomerAccountTypeProductCode = (int)ProductCode.Savings,
                BeneficiaryCustomerAccountCustomerAccountTypeTargetProductId = savingsProduct.Id,
                DurationStartDate = DateTime.Today.AddDays(-1),
                DurationEndDate = DateTime.Today.AddMonths(1),
                ScheduleFrequency = (int)PaymentFrequencyPerYear.Monthly
            };

            // BuildStandingOrderRecurringPayments writes its results onto standingOrderDTO itself
            // rather than returning them.
            Fixture.Resolve<IAgingAnalysisAppService>().BuildStandingOrderRecurringPayments(standingOrderDTO, Fixture.ServiceHeader);

            // The deposit at today minus two days falls before the start date of today minus one,
            // giving a starting balance of 1000. The current balance also counts today's
            // withdrawal: 1000 − 300 = 700.
            Assert.Equal(1000m, standingOrderDTO.ScheduleStartingBalance);
            Assert.Equal(700m, standingOrderDTO.ScheduleCurrentBalance);
        }
    }
}
