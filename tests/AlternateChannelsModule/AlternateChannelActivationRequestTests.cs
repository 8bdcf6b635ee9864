/*
 * Exercises the activation request service for a customer's mobile banking channel: adding,
 * refusing duplicates, rejecting, matching a mobile payment to a request, manual verification and
 * file import. Each test makes its own customer through AlternateChannelsTests.NewCustomer, so
 * data from other tests and earlier runs stays apart. NewRequest builds the request each test
 * submits. The first test expects the service to allow only one pending request per customer and
 * channel, and to allow a new one only once the earlier request is rejected.
 */
using System;
using System.IO;
using System.Linq;
using Application.MainBoundedContext.AlternateChannelsModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.AlternateChannelsModule
{
    public class AlternateChannelActivationRequestTests
    {
        /// <summary>
        /// Builds a mobile banking request from the bank side with IPRS KYC validation bypassed and
        /// the payload name Jane W Doe. The payment test matches its KYC text against these three
        /// name parts.
        /// </summary>
        private static AlternateChannelActivationRequestDTO NewRequest(Guid customerId, string billReference)
        {
            return new AlternateChannelActivationRequestDTO
            {
                CustomerId = customerId,
                AlternateChannelType = (int)AlternateChannelType.MobileBankingChannel,
                BillReference = billReference,
                BypassIprsKYCValidation = true,
                ActivationRequestPayloadOrigin = (int)AlternateChannelActivationRequestOrigin.BankToMobile,
                ActivationRequestPayloadFirstName = "Jane",
                ActivationRequestPayloadMiddleName = "W",
                ActivationRequestPayloadLastName = "Doe"
            };
        }

        [Fact]
        public void SecondRequestForAChannelIsRefusedUntilTheFirstIsRejected()
        {
            // A six-character GUID suffix keeps the first name unique, because the history search
            // below filters on this name and expects exactly one row.
            var customer = AlternateChannelsTests.NewCustomer("Req" + Guid.NewGuid().ToString("N").Substring(0, 6));
            var service = Fixture.Resolve<IAlternateChannelActivationRequestAppService>();

            var first = service.AddNewAlternateChannelActivationRequest(NewRequest(customer.Id, "B1"), Fixture.ServiceHeader);
            Assert.Equal((int)AlternateChannelActivationRequestStatusType.Pending, first.Status);
            // While the first request is pending, the test expects the service to return null for
            // an identical request rather than throw.
            Assert.Null(service.AddNewAlternateChannelActivationRequest(NewRequest(customer.Id, "B1"), Fixture.ServiceHeader));

            // The remarks are set on the returned DTO before rejecting, and the history row read
            // below is expected to carry them.
            first.RejectionRemarks = "Wrong line";
            Assert.True(service.RejectAlternateChannelActivationRequest(first, Fixture.ServiceHeader));

            // Searches today's histories by customer name (CustomerFilter.Name), page 0 of size
            // 10. Single() fails unless the rejection left exactly one history row for this
            // customer.
            var history = service.FindAlternateChannelActivationRequestHistories(DateTime.Today, DateTime.Today, customer.Individual.FirstName, (int)CustomerFilter.Name, 0, 10, Fixture.ServiceHeader);
            Assert.Equal("Wrong line", history.PageCollection.Single().RejectionRemarks);
            // After the rejection the same customer, channel and bill reference are accepted
            // again.
            Assert.NotNull(service.AddNewAlternateChannelActivationRequest(NewRequest(customer.Id, "B1"), Fixture.ServiceHeader));
        }

        [Fact]
        public void PaymentCarryingTheBillReferenceVerifiesTheMobilePayload()
        {
            // The bill reference is made unique and upper case so the payment below can match only
            // this request.
            var billReference = "BR" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
            var customer = AlternateChannelsTests.NewCustomer("Pay" + Guid.NewGuid().ToString("N").Substring(0, 6));
            var service = Fixture.Resolve<IAlternateChannelActivationRequestAppService>();
            var request = service.AddNewAlternateChannelActivationRequest(NewRequest(customer.Id, billReference), Fixture.ServiceHeader);

            // The payment carries the bill reference in lower case and the name as "jane w doe",
            // so the test expects the match to ignore case in both. The MSISDN, transaction id and
            // amount only fill out the payment.
            var outcome = service.SyncMobileToBankRequest(new MobileToBankRequestDTO { Id = Guid.NewGuid(), MSISDN = "254711000000", BillRefNumber = billReference.ToLower(), KYCInfo = "jane w doe", TransID = "QK1", TransAmount = 100m }, Fixture.ServiceHeader);

            // The tuple returns the verified flag and the id of the request the payment was
            // matched to.
            Assert.Equal(Tuple.Create(true, request.Id), outcome);
            var verified = service.FindAlternateChannelActivationRequest(request.Id, Fixture.ServiceHeader);
            Assert.Equal((int)AlternateChannelActivationRequestConsumerToBusinessPayloadStatus.Verified, verified.ConsumerToBusinessPayloadStatus);
            // "jane w doe" against Jane, W and Doe is expected to give a full 100 percent
            // Levenshtein score, so the payload is marked Verified.
            Assert.Equal(100d, verified.ConsumerToBusinessPayloadLevenshteinScorePercentage);
        }

        [Fact]
        public void ManualVerificationNeedsARequestAwaitingIt()
        {
            var customer = AlternateChannelsTests.NewCustomer("Ver" + Guid.NewGuid().ToString("N").Substring(0, 6));
            var service = Fixture.Resolve<IAlternateChannelActivationRequestAppService>();
            var request = service.AddNewAlternateChannelActivationRequest(NewRequest(customer.Id, "B2"), Fixture.ServiceHeader);

            // A fresh request is still Pending and not awaiting manual verification, so the
            // service returns false. The reread shows the call left the status unchanged.
            Assert.False(service.VerifyAlternateChannelActivationRequestManually(request, Fixture.ServiceHeader));
            Assert.Equal((int)AlternateChannelActivationRequestStatusType.Pending, service.FindAlternateChannelActivationRequest(request.Id, Fixture.ServiceHeader).Status);
        }

        [Fact]
        public void ImportRowsWithoutThreeColumnsAreDropped()
        {
            // The import file has to sit in the service broker's configured upload directory,
            // because the parse call receives only the file name.
            var directory = Fixture.Resolve<IServiceBrokerConfigOptions>().GetServiceBrokerSettings(Fixture.ServiceHeader).FileUploadDirectory;
            var fileName = Guid.NewGuid().ToString("N") + ".csv";
            Directory.CreateDirectory(directory);
            // The header has three columns but the only data row has two, so no usable row is
            // left.
            File.WriteAllText(Path.Combine(directory, fileName), "PayrollNumber,Name,Channel\nP-1,Jane\n");

            // With every data row dropped, the parse is expected to return null rather than an
            // empty result.
            Assert.Null(Fixture.Resolve<IAlternateChannelActivationRequestAppService>().ParseAlternateChannelActivationRequestImport(fileName, Fixture.ServiceHeader));
        }
    }
}
