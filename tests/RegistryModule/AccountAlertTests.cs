/*
 * Checks that upserting an account alert twice for one customer and alert type updates the single
 * stored alert instead of adding a second.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.RegistryModule;
using Xunit;

namespace Tests.RegistryModule
{
    public class AccountAlertTests
    {
        [Fact]
        public void UpsertOfAnAlertOfTheSameTypeUpdatesItsThreshold()
        {
            var customerId = Guid.NewGuid();
            // The placeholder is filled with Replace rather than string.Format, because the JSON
            // braces in the command would make string.Format throw.
            var command = "IAccountAlertAppService.UpsertAccountAlert {\"accountAlertDTO\": {\"CustomerId\": \"" + customerId + "\", \"Type\": 3, \"Threshold\": {0}, \"ReceiveTextAlert\": true}}";

            Assert.True((bool)Fixture.Execute(command.Replace("{0}", "1000")));
            Assert.True((bool)Fixture.Execute(command.Replace("{0}", "2500")));

            var alerts = (List<AccountAlertDTO>)Fixture.Execute("IAccountAlertAppService.FindAccountAlertCollection {\"customerId\": \"" + customerId + "\", \"accountAlertType\": 3}");

            var alert = Assert.Single(alerts);
            Assert.Equal(2500m, alert.Threshold);
            Assert.True(alert.ReceiveTextAlert);
        }
    }
}
