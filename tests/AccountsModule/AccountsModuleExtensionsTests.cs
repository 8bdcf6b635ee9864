/*
 * Checks that extracting a broker request's payloads yields its request payload first and its
 * response payload second.
 */
using System.Linq;
using Application.MainBoundedContext.AccountsModule.Extensions;
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.AccountsModule
{
    public class AccountsModuleExtensionsTests
    {
        [Fact]
        public void BrokerRequestKeepsItsRequestAndResponsePayloads()
        {
            var brokerRequest = new BrokerRequestDTO { IncomingPlainTextPayload = "{}", OutgoingPlainTextPayload = "{}" };

            brokerRequest.ExtractPayloads();

            // Both texts are an empty JSON object, and the assert fixes the order: request before
            // response.
            Assert.Equal(new[] { (int)BankToMobilePayloadType.Request, (int)BankToMobilePayloadType.Response }, brokerRequest.Payloads.Select(p => p.PayloadType));
        }
    }
}
