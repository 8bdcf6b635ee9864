using System;
using System.Linq;
using Application.MainBoundedContext.DTO.ThirdPartyModule;
using Application.MainBoundedContext.ThirdPartyModule.Services;
using Xunit;

namespace Tests.ThirdPartyModule
{
    /// <summary>
    /// Against the payment switch stand-in (stubs/Interswitch), which refuses a request whose signature does not hold.
    /// </summary>
    public class InterswitchTests
    {
        [Fact]
        public void SignedTransferToABankIsSentAndFound()
        {
            var service = Fixture.Resolve<IInterswitchAppService>();
            var reference = Guid.NewGuid().ToString("N");

            // The amount is a string, and the status lookup below expects it back exactly as
            // "1500.50".
            var response = service.InterswitchTransferToBank(new InterswitchTransactionRequestDTO { reference = reference, amount = "1500.50", receiverAccount = "1122334455", narration = "Loan payout" }, Fixture.ServiceHeader);

            Assert.Equal("00", response.responseCode);
            // The transfer is looked up again by its reference, which reports the provider KCB for
            // this receiver account.
            var transaction = service.FindInterswitchTransactionStatus(reference, Fixture.ServiceHeader);
            Assert.Equal("KCB", transaction.provider);
            Assert.Equal("1500.50", transaction.amount);
        }

        [Fact]
        public void TransferWithAReferenceAlreadySentIsRefused()
        {
            var service = Fixture.Resolve<IInterswitchAppService>();
            var request = new InterswitchTransactionRequestDTO { reference = Guid.NewGuid().ToString("N"), amount = "200", receiverAccount = "254712345678" };
            service.InterswitchTransferToMpesa(request, Fixture.ServiceHeader);

            // The same request object, and so the same reference, is sent a second time and must
            // be refused.
            var exception = Assert.Throws<InvalidOperationException>(() => service.InterswitchTransferToMpesa(request, Fixture.ServiceHeader));

            Assert.Contains("Duplicate reference", exception.Message);
        }

        [Fact]
        public void OnlyBankProvidersAreListed()
        {
            var providers = Fixture.Resolve<IInterswitchAppService>().FindInterswitchWalletProviders(Fixture.ServiceHeader);

            // Only KCB and EQUITY are expected, in that order.
            Assert.Equal(new[] { "KCB", "EQUITY" }, providers.Select(p => p.code));
        }

        [Fact]
        public void PaycodeIsIssuedForTheReference()
        {
            var paycode = Fixture.Resolve<IInterswitchAppService>().GenerateInterswitchPaycode(new InterswitchPaycodeRequestDTO { transactionRef = "PC-1001", amount = "3000" }, Fixture.ServiceHeader);

            Assert.Equal("PC-1001", paycode.transactionRef);
            // The issued token is ten characters long and stays valid for thirty minutes.
            Assert.Equal(10, paycode.payWithMobileToken.Length);
            Assert.Equal(30, paycode.tokenLifeTimeInMinutes);
        }
    }
}
