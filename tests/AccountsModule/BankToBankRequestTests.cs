/*
 * Exercises the bank-to-bank request service end to end against the shared test fixture: importing
 * a payments file, adding requests with or without apportionment entries, reconciling them and
 * posting them to the ledger. Each test resolves the service from Fixture, seeds any branch,
 * savings product, chart of account or customer it needs, and then asserts on what the service
 * returns or what a later lookup reads back. Posting tests check the outcome through the customer
 * account service's balance fetch. The remaining cases check that bad input is refused or flagged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.RegistryModule.Services;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.SavingsProductAgg;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.AccountsModule
{
    public class BankToBankRequestTests
    {
        [Fact]
        public async Task ImportedPaymentsAreRequestsFoundByTheirDocumentReference()
        {
            var service = Fixture.Resolve<IBankToBankRequestAppService>();
            // A random 12-character hex string serves as the payroll text, the file name and the
            // search text, so rows left by earlier runs cannot match this test's search.
            var payroll = Guid.NewGuid().ToString("N").Substring(0, 12);
            // The file must be written into the upload directory named by the service broker
            // settings, because the import call below is given only the file name.
            var directory = Fixture.Resolve<IServiceBrokerConfigOptions>().GetServiceBrokerSettings(Fixture.ServiceHeader).FileUploadDirectory;
            var fileName = payroll + ".csv";
            Directory.CreateDirectory(directory);
            // The first data row carries the payroll text in both the Info and Payroll columns
            // with an amount of 2500. The second row has a negative amount and different Info, and
            // it is expected not to appear in the results.
            File.WriteAllText(Path.Combine(directory, fileName), "Date,Reference,Info,Payroll,Amount\n2024-05-02,FT001," + payroll + "," + payroll + ",2500\n2024-05-02,FT002,Info," + payroll + ",-5\n");

            // The import is expected to report success before any search is run.
            Assert.True(await service.ParseBankToBankRequestsImportAsync(fileName, false, Fixture.ServiceHeader));

            // The window runs from today to tomorrow, so it covers requests created during this
            // run. The search text is the random payroll value.
            var requests = await service.FindBankToBankRequestsAsync(DateTime.Today, DateTime.Today.AddDays(1), payroll, 1, 0, 10, Fixture.ServiceHeader);

            // Single() fails if both imported rows come back, so this asserts that exactly the
            // 2500 row matches.
            Assert.Equal(2500m, requests.PageCollection.Single().PaymentAmount);
            Assert.Equal("FT001", requests.PageCollection.Single().PaymentReferenceCode);
        }

        [Fact]
        public async Task UnmatchedRequestIsReconciledOnce()
        {
            var service = Fixture.Resolve<IBankToBankRequestAppService>();

            // A request with no apportionment entries is expected to start out pending a match and
            // awaiting approval.
            var added = await service.AddNewBankToBankRequestAsync(new BankToBankRequestDTO { DocumentReferenceNumber = "P-404", PaymentAmount = 100m, TotalAmount = 100m }, false, Fixture.ServiceHeader);

            Assert.Equal((int)BankToBankRequestStatus.PendingMatch, added.Status);
            Assert.Equal((int)RecordStatus.Awaiting, added.RecordStatus);
            // The first reconcile succeeds. The second call, with the same DTO, must return false,
            // so a request is reconciled only once.
            Assert.True(await service.ReconcileBankToBankRequestAsync(added, Fixture.ServiceHeader));
            Assert.False(await service.ReconcileBankToBankRequestAsync(added, Fixture.ServiceHeader));
            // After reconciling, the stored request is expected to have moved on to pending
            // verification.
            Assert.Equal((int)BankToBankRequestStatus.PendingVerification, (await service.FindBankToBankRequestAsync(added.Id, Fixture.ServiceHeader)).Status);
        }

        [Fact]
        public async Task ApportionmentsMustAddUpToThePayment()
        {
            // A single 60 apportionment against a payment of 100 does not add up.
            var entries = new List<BankToBankRequestEntryDTO> { new BankToBankRequestEntryDTO { ApportionTo = (int)ApportionTo.InstitutionalGeneralLedgerAccount, ApportionedAmount = 60m } };

            // The add call itself must throw, so no request is created when entries and payment
            // disagree.
            await Assert.ThrowsAsync<InvalidOperationException>(() => Fixture.Resolve<IBankToBankRequestAppService>().AddNewBankToBankRequestAsync(new BankToBankRequestDTO { PaymentAmount = 100m }, entries, false, Fixture.ServiceHeader));
        }

        [Fact]
        public async Task PostingCreditsTheSavingsAccountOnItsProductsGLAccount()
        {
            var branch = Tests.Seed.Branch("Murang'a");
            // The savings product's control GL account, coded 2013, is the account the test name
            // says posting should credit.
            var product = Fixture.Add(new SavingsProduct { Code = 13, Description = "Ordinary Savings", ChartOfAccountId = Seed.ChartOfAccount("Savings Control", 2013).Id });
            // The number 13 passed here matches the product's Code.
            var account = Fixture.Add(CustomerAccountFactory.CreateCustomerAccount(Seed.Customer("Mwangi", branch.Id).Id, branch.Id, null, (int)ProductCode.Savings, product.Id, 13, 1, null));
            var entries = new List<BankToBankRequestEntryDTO> { new BankToBankRequestEntryDTO { ApportionTo = (int)ApportionTo.CustomerAccount, CustomerAccountId = account.Id, ApportionedAmount = 2500m } };
            var service = Fixture.Resolve<IBankToBankRequestAppService>();
            // The one entry apportions the full 2500 to the savings account, and the request's own
            // GL account, branch and value date are all set so that posting can go through.
            var request = await service.AddNewBankToBankRequestAsync(new BankToBankRequestDTO { DocumentReferenceNumber = "FT-77", PaymentAmount = 2500m, TotalAmount = 2500m, ChartOfAccountId = Seed.ChartOfAccount("Bank", 1013).Id, BranchId = branch.Id, ValueDate = DateTime.Today }, entries, false, Fixture.ServiceHeader);

            // Posting is called with 0 as its second argument and is expected to succeed.
            Assert.True(await service.PostBankToBankRequestAsync(request.Id, 0, Fixture.ServiceHeader));

            var accountDTO = Fixture.Resolve<ICustomerAccountAppService>().FindCustomerAccountDTO(account.Id, Fixture.ServiceHeader);
            Fixture.Resolve<ICustomerAccountAppService>().FetchCustomerAccountBalances(new List<CustomerAccountDTO> { accountDTO }, Fixture.ServiceHeader);
            // The fetch fills in balances on the DTO it is given, so the principal balance is read
            // from accountDTO after the call.
            Assert.Equal(2500m, accountDTO.PrincipalBalance);
        }

        [Fact]
        public async Task MatchedRequestPostsTheCallersApportionments()
        {
            var branch = Tests.Seed.Branch("Nyeri");
            var product = Fixture.Add(new SavingsProduct { Code = 14, Description = "Check-off Savings", ChartOfAccountId = Seed.ChartOfAccount("Check-off Savings Control", 2014).Id });
            var customer = Seed.Customer("Wambui", branch.Id);
            var account = Fixture.Add(CustomerAccountFactory.CreateCustomerAccount(customer.Id, branch.Id, null, (int)ProductCode.Savings, product.Id, 14, 1, null));
            var payrollNumbers = Fixture.Resolve<IPayrollNumberAppService>();
            // The payroll number type targets the check-off savings product, which ties the
            // customer's payroll reference to that product.
            var payrollNumberType = payrollNumbers.AddNewPayrollNumberType(new PayrollNumberTypeDTO { Description = "County Government", CustomerAccountTypeTargetProductId = product.Id }, Fixture.ServiceHeader);
            var payroll = Guid.NewGuid().ToString("N").Substring(0, 12);
            // The request's document reference below is this same random payroll reference, which
            // is what lets the request be matched to the customer.
            payrollNumbers.UpdatePayrollNumbers(customer.Id, new List<PayrollNumberDTO> { new PayrollNumberDTO { CustomerId = customer.Id, PayrollNumberTypeId = payrollNumberType.Id, Reference = payroll } }, Fixture.ServiceHeader);
            // Two entries, 1500 and 1000, go to the same account. Together they equal the 2500
            // payment, so the expected balance is their sum.
            var entries = new List<BankToBankRequestEntryDTO> { new BankToBankRequestEntryDTO { ApportionTo = (int)ApportionTo.CustomerAccount, CustomerAccountId = account.Id, ApportionedAmount = 1500m }, new BankToBankRequestEntryDTO { ApportionTo = (int)ApportionTo.CustomerAccount, CustomerAccountId = account.Id, ApportionedAmount = 1000m } };
            var service = Fixture.Resolve<IBankToBankRequestAppService>();
            // Here the boolean argument is true and no BranchId is given, unlike the previous
            // test, yet posting is still expected to succeed.
            var request = await service.AddNewBankToBankRequestAsync(new BankToBankRequestDTO { DocumentReferenceNumber = payroll, PaymentAmount = 2500m, TotalAmount = 2500m, ChartOfAccountId = Seed.ChartOfAccount("Bank", 1014).Id, ValueDate = DateTime.Today }, entries, true, Fixture.ServiceHeader);

            Assert.True(await service.PostBankToBankRequestAsync(request.Id, 0, Fixture.ServiceHeader));

            var accountDTO = Fixture.Resolve<ICustomerAccountAppService>().FindCustomerAccountDTO(account.Id, Fixture.ServiceHeader);
            Fixture.Resolve<ICustomerAccountAppService>().FetchCustomerAccountBalances(new List<CustomerAccountDTO> { accountDTO }, Fixture.ServiceHeader);
            Assert.Equal(2500m, accountDTO.PrincipalBalance);
        }

        [Fact]
        public async Task RequestWithoutABranchIsNotLeftPosted()
        {
            // The setup is complete apart from a branch: one 300 entry to a suspense GL account
            // that matches the 300 payment.
            var entries = new List<BankToBankRequestEntryDTO> { new BankToBankRequestEntryDTO { ApportionTo = (int)ApportionTo.InstitutionalGeneralLedgerAccount, ChartOfAccountId = Seed.ChartOfAccount("Suspense", 2015).Id, ApportionedAmount = 300m } };
            var service = Fixture.Resolve<IBankToBankRequestAppService>();
            var request = await service.AddNewBankToBankRequestAsync(new BankToBankRequestDTO { DocumentReferenceNumber = "FT-78", PaymentAmount = 300m, TotalAmount = 300m, ChartOfAccountId = Seed.ChartOfAccount("Bank", 1015).Id, ValueDate = DateTime.Today }, entries, false, Fixture.ServiceHeader);

            // Posting fails without a branch, and the status check below shows the request is
            // marked with an exception instead of being left as posted.
            Assert.False(await service.PostBankToBankRequestAsync(request.Id, 0, Fixture.ServiceHeader));
            Assert.Equal((int)BankToBankRequestStatus.ExceptionRaised, (await service.FindBankToBankRequestAsync(request.Id, Fixture.ServiceHeader)).Status);
        }
    }
}
