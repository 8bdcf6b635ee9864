/*
 * Inserts related rows straight through Fixture.Add, outside the application services, so back
 * office tests can build loan cases, queues and spools on top of them. AddLoanProduct depends on
 * AddChartOfAccount for its four ledger accounts. AddLoanAccount needs a customer and product made
 * by the other helpers. Debit reads an account back through the customer account service and posts
 * one journal through the journal posting service, so it needs an account that has already been
 * saved.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.Services;
using Domain.MainBoundedContext.AccountsModule.Aggregates.ChartOfAccountAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.LoanProductAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Tests.BackOfficeModule
{
    /// <summary>
    /// Rows of other parts' aggregates that the back office's rows refer to.
    /// </summary>
    public static class BackOfficeTestData
    {
        /// <summary>
        /// A single shared Random supplies the account and product codes. Values are drawn from a
        /// range, not kept unique, so two rows can get the same code.
        /// </summary>
        private static readonly Random _random = new Random();

        public static ChartOfAccount AddChartOfAccount(string accountName)
        {
            // Account codes are five digits, from 10000 to 99998.
            return Fixture.Add(new ChartOfAccount { AccountCode = _random.Next(10000, 99999), AccountName = accountName });
        }

        public static LoanProduct AddLoanProduct(string description)
        {
            // Every product gets four new chart accounts named after its description. The product
            // uses a straight-line schedule over 12 months with 12 payments a year. Loan cases
            // built on it inherit these values unless a term is passed in.
            return Fixture.Add(new LoanProduct
            {
                Code = _random.Next(100, 999),
                Description = description,
                ChartOfAccountId = AddChartOfAccount(description + " principal").Id,
                InterestReceivableChartOfAccountId = AddChartOfAccount(description + " interest receivable").Id,
                InterestReceivedChartOfAccountId = AddChartOfAccount(description + " interest received").Id,
                InterestChargedChartOfAccountId = AddChartOfAccount(description + " interest charged").Id,
                LoanInterestCalculationMode = (int)InterestCalculationMode.StraightLine,
                LoanRegistrationTermInMonths = 12,
                LoanRegistrationPaymentFrequencyPerYear = 12,
                LoanRegistrationMinimumGuarantors = 2,
                LoanRegistrationMaximumGuarantees = 3,
            });
        }

        public static Customer AddCustomer(string firstName, string lastName, CustomerMembershipStatus membershipStatus = CustomerMembershipStatus.FullyActive)
        {
            // The birth date is fixed and the identity string is a random eight-character slice of
            // a GUID. Membership defaults to FullyActive.
            return Fixture.Add(new Customer { Individual = new Individual(1, 1, 1, firstName, lastName, new DateTime(1980, 1, 1), 1, 1, Guid.NewGuid().ToString("N").Substring(0, 8), null, 1, 1, null, 1, null, 0, null, 60), MembershipStatus = (int)membershipStatus });
        }

        public static CustomerAccount AddLoanAccount(Customer customer, LoanProduct loanProduct, Guid? loanCaseId)
        {
            // Opens a loan-type account at the seeded branch with the product's id and code. The
            // loan case id may be null when the test needs no case.
            return Fixture.Add(CustomerAccountFactory.CreateCustomerAccount(customer.Id, Seeded.BranchId, loanCaseId, (int)ProductCode.Loan, loanProduct.Id, loanProduct.Code, 1, null));
        }

        /// <summary>
        /// Debits the account's product ledger with the amount, as a disbursement does.
        /// </summary>
        public static void Debit(CustomerAccount customerAccount, decimal amount, Guid postingPeriodId)
        {
            // The account is read back as a DTO because the posting call below takes the DTO, not
            // the entity.
            var customerAccountDTO = Fixture.Resolve<ICustomerAccountAppService>().FindCustomerAccountDTO(customerAccount.Id, Fixture.ServiceHeader);

            // Fills the product details on the DTO before it is used to pick the ledger in the
            // double entry.
            Fixture.Resolve<ICustomerAccountAppService>().FetchCustomerAccountsProductDescription(new List<CustomerAccountDTO> { customerAccountDTO }, Fixture.ServiceHeader);

            var journalEntryPostingService = Fixture.Resolve<IJournalEntryPostingService>();

            // The journal carries the amount and is booked in the given posting period and the
            // account's branch.
            var journal = JournalFactory.CreateJournal(null, postingPeriodId, customerAccount.BranchId, null, amount, "Disbursement", "Test", "Test", 0, 1, null, Fixture.ServiceHeader);

            // Each call creates a fresh "Cash" chart account as the other side of the entry. The
            // account's target product ledger is taken from the DTO.
            journalEntryPostingService.PerformDoubleEntry(journal, AddChartOfAccount("Cash").Id, customerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, null, customerAccountDTO);

            // The journal is written only here. PerformDoubleEntry alone saves nothing.
            journalEntryPostingService.BulkSave(Fixture.ServiceHeader, null, new List<Journal> { journal });
        }
    }
}
