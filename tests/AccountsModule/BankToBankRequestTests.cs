using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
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
            var payroll = Guid.NewGuid().ToString("N").Substring(0, 12);
            var directory = Fixture.Resolve<IServiceBrokerConfigOptions>().GetServiceBrokerSettings(Fixture.ServiceHeader).FileUploadDirectory;
            var fileName = payroll + ".csv";
            Directory.CreateDirectory(directory);
            File.WriteAllText(Path.Combine(directory, fileName), "Date,Reference,Info,Payroll,Amount\n2024-05-02,FT001," + payroll + "," + payroll + ",2500\n2024-05-02,FT002,Info," + payroll + ",-5\n");

            Assert.True(await service.ParseBankToBankRequestsImportAsync(fileName, false, Fixture.ServiceHeader));

            var requests = await service.FindBankToBankRequestsAsync(DateTime.Today, DateTime.Today.AddDays(1), payroll, 1, 0, 10, Fixture.ServiceHeader);

            Assert.Equal(2500m, requests.PageCollection.Single().PaymentAmount);
            Assert.Equal("FT001", requests.PageCollection.Single().PaymentReferenceCode);
        }

        [Fact]
        public async Task UnmatchedRequestIsReconciledOnce()
        {
            var service = Fixture.Resolve<IBankToBankRequestAppService>();

            var added = await service.AddNewBankToBankRequestAsync(new BankToBankRequestDTO { DocumentReferenceNumber = "P-404", PaymentAmount = 100m, TotalAmount = 100m }, false, Fixture.ServiceHeader);

            Assert.Equal((int)BankToBankRequestStatus.PendingMatch, added.Status);
            Assert.Equal((int)RecordStatus.Awaiting, added.RecordStatus);
            Assert.True(await service.ReconcileBankToBankRequestAsync(added, Fixture.ServiceHeader));
            Assert.False(await service.ReconcileBankToBankRequestAsync(added, Fixture.ServiceHeader));
            Assert.Equal((int)BankToBankRequestStatus.PendingVerification, (await service.FindBankToBankRequestAsync(added.Id, Fixture.ServiceHeader)).Status);
        }

        [Fact]
        public async Task ApportionmentsMustAddUpToThePayment()
        {
            var entries = new List<BankToBankRequestEntryDTO> { new BankToBankRequestEntryDTO { ApportionTo = (int)ApportionTo.InstitutionalGeneralLedgerAccount, ApportionedAmount = 60m } };

            await Assert.ThrowsAsync<InvalidOperationException>(() => Fixture.Resolve<IBankToBankRequestAppService>().AddNewBankToBankRequestAsync(new BankToBankRequestDTO { PaymentAmount = 100m }, entries, false, Fixture.ServiceHeader));
        }
    }
}
