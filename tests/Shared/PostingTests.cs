using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.Services;
using Domain.MainBoundedContext.AccountsModule.Aggregates.ChartOfAccountAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalEntryAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.SavingsProductAgg;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.BranchAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using Xunit;

namespace Tests.Shared
{
    public class PostingTests
    {
        internal static ChartOfAccount NewChartOfAccount(int accountCode, string accountName)
        {
            var chartOfAccount = new ChartOfAccount { AccountCode = accountCode, AccountName = accountName };

            Fixture.Add(chartOfAccount);

            return chartOfAccount;
        }

        private static Journal NewJournal(decimal amount)
        {
            return JournalFactory.CreateJournal(null, Guid.NewGuid(), Guid.NewGuid(), null, amount, "Deposit", "Test", "REF", 0, (int)SystemTransactionCode.EmolumentBatch, DateTime.Today, Fixture.ServiceHeader);
        }

        private static CustomerAccountDTO NewSavingsAccount(Guid savingsGLAccountId)
        {
            var savingsProduct = new SavingsProduct { Code = 9001, Description = "Ordinary Savings", ChartOfAccountId = savingsGLAccountId };
            Fixture.Add(savingsProduct);

            var branch = new Branch { Code = 1, Description = "Head Office" };
            Fixture.Add(branch);
            var customer = CustomerFactory.CreateCustomer(branch.Id, null, null, null, null, null, null, null, null, null, null, null, new Individual(0, 0, 0, "Jane", "Doe", null, 0, 0, "12345678", null, 0, 0, null, 0, null, 0, null, 0), null, null, DateTime.Today, null, null);
            Fixture.Add(customer);

            return Fixture.Resolve<ICustomerAccountAppService>().AddNewCustomerAccount(new CustomerAccountDTO
            {
                CustomerId = customer.Id,
                BranchId = branch.Id,
                CustomerAccountTypeProductCode = (int)ProductCode.Savings,
                CustomerAccountTypeTargetProductId = savingsProduct.Id
            }, Fixture.ServiceHeader);
        }

        [Fact]
        public void DoubleEntryPostsBothSidesBalanced()
        {
            var cash = NewChartOfAccount(1001, "Cash");
            var savings = NewChartOfAccount(2001, "Savings Control");
            var customerAccountDTO = NewSavingsAccount(savings.Id);
            var service = Fixture.Resolve<IJournalEntryPostingService>();
            var journal = NewJournal(2500m);
            var rowCount = 0;

            service.PerformDoubleEntry(journal, savings.Id, cash.Id, customerAccountDTO, null);
            service.BulkSave(Fixture.ServiceHeader, cb => rowCount = cb.RowCount, new List<Journal> { journal });

            List<JournalEntry> entries;
            using (Fixture.Resolve<IDbContextScopeFactory>().CreateReadOnly())
            {
                entries = Fixture.Resolve<IRepository<JournalEntry>>().AllMatching(new DirectSpecification<JournalEntry>(x => x.JournalId == journal.Id), Fixture.ServiceHeader);
            }

            Assert.Equal(3, rowCount);
            Assert.Equal(0m, entries.Sum(x => x.Amount));
            Assert.Equal(2500m, entries.Single(x => x.ChartOfAccountId == savings.Id && x.CustomerAccountId == customerAccountDTO.Id).Amount);
            Assert.Equal(-2500m, entries.Single(x => x.ChartOfAccountId == cash.Id && x.CustomerAccountId == null).Amount);
        }

        [Fact]
        public void BalancesSumTheEntriesPostedToTheAccount()
        {
            var cash = NewChartOfAccount(1002, "Cash");
            var savings = NewChartOfAccount(2002, "Savings Control");
            var customerAccountDTO = NewSavingsAccount(savings.Id);
            var service = Fixture.Resolve<IJournalEntryPostingService>();

            var deposit = NewJournal(1000m);
            service.PerformDoubleEntry(deposit, savings.Id, cash.Id, customerAccountDTO, null);
            var withdrawal = NewJournal(300m);
            service.PerformDoubleEntry(withdrawal, cash.Id, savings.Id, null, customerAccountDTO);
            service.BulkSave(Fixture.ServiceHeader, null, new List<Journal> { deposit, withdrawal });

            var customerAccountDTOs = new List<CustomerAccountDTO> { Fixture.Resolve<ICustomerAccountAppService>().FindCustomerAccountDTO(customerAccountDTO.Id, Fixture.ServiceHeader) };
            Fixture.Resolve<ICustomerAccountAppService>().FetchCustomerAccountBalances(customerAccountDTOs, Fixture.ServiceHeader);

            Assert.Equal(savings.Id, customerAccountDTOs[0].CustomerAccountTypeTargetProductChartOfAccountId);
            Assert.Equal(700m, customerAccountDTOs[0].BookBalance);
            Assert.Equal(700m, customerAccountDTOs[0].PrincipalBalance);
        }

        [Fact]
        public void BulkSaveReportsAFailureToItsCallback()
        {
            var journal = NewJournal(10m);
            var duplicate = NewJournal(10m);
            duplicate.ChangeCurrentIdentity(journal.Id);
            BulkCopyWrapper outcome = null;

            Fixture.Resolve<IJournalEntryPostingService>().BulkSave(Fixture.ServiceHeader, cb => outcome = cb, new List<Journal> { journal, duplicate });

            Assert.True(outcome.ExceptionRaised);
            Assert.Equal(0, outcome.RowCount);
        }
    }
}
