/*
 * Drives the SMS survey flow. A survey has an opt-in question, an expected answer, ordered entries
 * and a closing remark, and enrolling a survey group texts the opt-in question to each targeted
 * customer. Replies arrive by MSISDN and are resolved one at a time. The matching answer leads to
 * the first entry, and each later reply is stored as a response and brings the next entry or the
 * closing remark. A different reply to the opt-in ends the session, and a line already in a survey
 * is not invited to another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO.MessagingModule;
using Application.MainBoundedContext.MessagingModule.Services;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.MessagingModule
{
    public class SurveyTests
    {
        private static async Task<SurveyDTO> AddSurveyAsync(string description)
        {
            var service = Fixture.Resolve<ISurveyAppService>();
            // The survey ends a week from today, so enrollment in these tests falls inside it.
            var survey = await service.AddSurveyAsync(new SurveyDTO { Description = description, EntryQuestion = "Reply YES to rate our service.", EntryAnswer = "YES", ClosingRemark = "Thank you!", EndDate = DateTime.Today.AddDays(7) }, Fixture.ServiceHeader);
            // Entries go out in list order, tellers then app, as the order of texts asserted below
            // shows.
            await service.UpdateSurveyEntriesAsync(survey.Id, new List<SurveyEntryDTO> { new SurveyEntryDTO { Description = "Rate our tellers (1-5)" }, new SurveyEntryDTO { Description = "Rate our app (1-5)" } }, Fixture.ServiceHeader);

            return survey;
        }

        private static async Task<SurveyGroupDTO> AddGroupAsync(params Guid[] customerIds)
        {
            var service = Fixture.Resolve<ISurveyGroupAppService>();
            // MembershipStatus matches the value AddCustomer stamps, so the customers targeted
            // here match the group.
            var group = await service.AddNewSurveyGroupAsync(new SurveyGroupDTO { Description = "Members", Target = (int)MessageTarget.Individual, MembershipStatus = MessagingSetup.MembershipStatus }, Fixture.ServiceHeader);
            // Targets are given as the customer id in text form.
            await service.UpdateSurveyGroupTargetsAsync(group.Id, customerIds.Select(x => new SurveyGroupTargetDTO { TargetIdentifier = x.ToString() }).ToList(), false, Fixture.ServiceHeader);

            return group;
        }

        [Fact]
        public async Task CustomerWhoOptsInIsAskedEachQuestionThenThanked()
        {
            var mobileLine = MessagingSetup.NewMobileLine();
            // The stored line begins with '+', while replies arrive under the MSISDN without it.
            var msisdn = mobileLine.Substring(1);
            var customer = MessagingSetup.AddCustomer("Esther", mobileLine);
            var survey = await AddSurveyAsync("Service survey");
            var service = Fixture.Resolve<ISurveyAppService>();

            Assert.True(await service.UpdateCustomerSurveyEntriesAsync(survey.Id, new List<Guid> { (await AddGroupAsync(customer.Id)).Id }, Fixture.ServiceHeader));
            Assert.True((await service.FindCustomerSurveySessionAsync(msisdn, Fixture.ServiceHeader)).IsEntry);

            // Lowercase "yes" is accepted for the expected answer "YES".
            Assert.True(await service.ResolveSurveyMobileOriginatedAnswerAsync(msisdn, "yes", Fixture.ServiceHeader));
            Assert.True(await service.ResolveSurveyMobileOriginatedAnswerAsync(msisdn, "4", Fixture.ServiceHeader));
            Assert.True(await service.ResolveSurveyMobileOriginatedAnswerAsync(msisdn, "5", Fixture.ServiceHeader));

            // Waits for four texts: the opt-in, both entries in order, then the closing remark.
            Assert.Equal(new[] { "Reply YES to rate our service.", "Rate our tellers (1-5)", "Rate our app (1-5)", "Thank you!" }, MessagingSetup.TextMessagesTo(mobileLine, 4).Select(x => x.Body));
            // Only the replies to entries are stored as responses, not the opt-in "yes".
            Assert.Equal(new[] { "4", "5" }, (await service.FindCustomerSurveyEntriesAsync(survey.Id, null, 0, 0, 10, Fixture.ServiceHeader)).PageCollection.OrderBy(x => x.CreatedDate).Select(x => x.Response));
            // Once the closing remark has gone out, no session remains for the line.
            Assert.Null(await service.FindCustomerSurveySessionAsync(msisdn, Fixture.ServiceHeader));
        }

        [Fact]
        public async Task LineAlreadyInASurveyIsNotAskedToOptInToAnother()
        {
            var mobileLine = MessagingSetup.NewMobileLine();
            var customer = MessagingSetup.AddCustomer("Wanjiru", mobileLine);
            var service = Fixture.Resolve<ISurveyAppService>();
            await service.UpdateCustomerSurveyEntriesAsync((await AddSurveyAsync("Branch survey")).Id, new List<Guid> { (await AddGroupAsync(customer.Id)).Id }, Fixture.ServiceHeader);

            // The line is already in the first survey's session, so no second opt-in text goes
            // out.
            await service.UpdateCustomerSurveyEntriesAsync((await AddSurveyAsync("Product survey")).Id, new List<Guid> { (await AddGroupAsync(customer.Id)).Id }, Fixture.ServiceHeader);

            Assert.Single(MessagingSetup.TextMessagesTo(mobileLine));
        }

        [Fact]
        public async Task ReplyOtherThanTheOptInEndsTheSurvey()
        {
            var mobileLine = MessagingSetup.NewMobileLine();
            var msisdn = mobileLine.Substring(1);
            var survey = await AddSurveyAsync("Loan survey");
            var service = Fixture.Resolve<ISurveyAppService>();
            await service.UpdateCustomerSurveyEntriesAsync(survey.Id, new List<Guid> { (await AddGroupAsync(MessagingSetup.AddCustomer("Kevin", mobileLine).Id)).Id }, Fixture.ServiceHeader);

            // "STOP" is not the expected answer; the reply is still handled and returns true, but
            // it closes the session.
            Assert.True(await service.ResolveSurveyMobileOriginatedAnswerAsync(msisdn, "STOP", Fixture.ServiceHeader));

            Assert.Null(await service.FindCustomerSurveySessionAsync(msisdn, Fixture.ServiceHeader));
            // Only the opt-in text exists, with no entry or closing remark after the refusal.
            Assert.Single(MessagingSetup.TextMessagesTo(mobileLine));
        }
    }
}
