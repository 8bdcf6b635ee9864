/*
 * Checks membership classes and their alternate channel settings through one service. Classes are
 * added and take a code in turn. Channels are then attached either as a whole list through
 * UpdateMembershipClassAlternateChannels or one at a time, and read back by class and channel type
 * or by channel id.
 */
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.RegistryModule.Services;
using Xunit;

namespace Tests.RegistryModule
{
    public class MembershipClassTests
    {
        private readonly IMembershipClassAppService _service = Fixture.Resolve<IMembershipClassAppService>();

        [Fact]
        public void EachNewMembershipClassTakesTheNextCode()
        {
            var first = _service.AddNewMembershipClass(new MembershipClassDTO { Description = "Ordinary Members", KYCScoreThreshold = 70 }, Fixture.ServiceHeader);
            // This class sets CustomerType and no KYC threshold; the code it gets depends only on
            // the order of the adds.
            var second = _service.AddNewMembershipClass(new MembershipClassDTO { Description = "Corporate Members", CustomerType = 2 }, Fixture.ServiceHeader);

            // Codes run in sequence: if the first class got code 5, the second must get 6.
            Assert.Equal(first.Code + 1, second.Code);
            // The threshold given at creation must survive the round trip through the find.
            Assert.Equal(70, _service.FindMembershipClass(first.Id, Fixture.ServiceHeader).KYCScoreThreshold);
        }

        [Fact]
        public void AlternateChannelsOfAClassAreFoundByType()
        {
            var membershipClass = _service.AddNewMembershipClass(new MembershipClassDTO { Description = "Channel Members" }, Fixture.ServiceHeader);

            // Two channel types, 1 and 2, are given at once for the class, each with its own
            // limit.
            _service.UpdateMembershipClassAlternateChannels(membershipClass.Id, new List<MembershipClassAlternateChannelDTO>
            {
                new MembershipClassAlternateChannelDTO { AlternateChannelType = 1, DailyLimit = 5000, ValidityPeriod = 12, AutoLock = true },
                new MembershipClassAlternateChannelDTO { AlternateChannelType = 2, DailyLimit = 100 }
            }, Fixture.ServiceHeader);

            // This overload takes the class id and a channel type; the later test finds a channel
            // by its own id instead.
            var channel = _service.FindMembershipClassAlternateChannel(membershipClass.Id, 1, Fixture.ServiceHeader);

            Assert.Equal(5000m, channel.DailyLimit);
            Assert.True(channel.AutoLock);
            // No principal savings product was given, so the nullable id stays null.
            Assert.Null(channel.MembershipClassPrincipalSavingsProductId);
            // Both channels in the list were stored, so the class has two.
            Assert.Equal(2, _service.FindMembershipClassAlternateChannels(membershipClass.Id, Fixture.ServiceHeader).Count);
        }

        [Fact]
        public void UpdatedAlternateChannelKeepsItsSettings()
        {
            var membershipClass = _service.AddNewMembershipClass(new MembershipClassDTO { Description = "Card Members" }, Fixture.ServiceHeader);
            var channel = _service.AddMembershipClassAlternateChannel(new MembershipClassAlternateChannelDTO { MembershipClassId = membershipClass.Id, AlternateChannelType = 1, DailyLimit = 1000, AutoLock = true, RequireActivation = true, EffectCharges = true }, Fixture.ServiceHeader);

            // Only DailyLimit changes; the update must keep the three flags that were set when the
            // channel was added.
            channel.DailyLimit = 2000;
            Assert.True(_service.UpdateMembershipClassAlternateChannel(channel, Fixture.ServiceHeader));

            var found = _service.FindMembershipClassAlternateChannel(channel.Id, Fixture.ServiceHeader);
            Assert.Equal(2000m, found.DailyLimit);
            // All three flags are checked together after the update and the find.
            Assert.True(found.AutoLock && found.RequireActivation && found.EffectCharges);
        }
    }
}
