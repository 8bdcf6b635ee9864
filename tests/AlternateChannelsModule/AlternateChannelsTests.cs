/*
 * Covers several alternate channel services: service enquiries, message type indicators, channel
 * configurations with per-transaction limits, and mobile loans. NewCustomer also serves the
 * activation request tests. It saves a customer through Fixture.Add so each test has its own
 * registry row. NewChannelType draws a random channel type so configurations and indicators from
 * different tests and runs don't share a key. Each test resolves its service from Fixture and
 * passes Fixture.ServiceHeader on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.AlternateChannelsModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.AlternateChannelsModule;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using Xunit;

namespace Tests.AlternateChannelsModule
{
    public class AlternateChannelsTests
    {
        /// <summary>
        /// Builds an individual with the given first name, the last name Otieno and an identity
        /// string derived from the first name. Callers pass a unique first name, so the identity is
        /// unique too.
        /// </summary>
        internal static Customer NewCustomer(string firstName)
        {
            var individual = new Individual(0, 0, 0, firstName, "Otieno", null, 0, 0, "ID" + firstName, null, 0, 0, null, 0, null, 0, null, 0);

            // The address carries "254711000000", the same digit string the other tests send as
            // the MSISDN.
            return Fixture.Add(CustomerFactory.CreateCustomer(null, null, null, null, null, null, null, null, null, null, null, null, individual, null, new Address(null, null, null, null, null, null, null, "254711000000"), null, null, null));
        }

        private static short NewChannelType()
        {
            // Random.Next excludes its upper bound, so types fall in 100 to 32766. A new Random
            // per call draws a fresh value each time, which makes a clash between tests unlikely
            // but not impossible.
            return (short)new Random().Next(100, short.MaxValue);
        }

        [Fact]
        public void FulfilledEnquiryNoLongerCountsAsPending()
        {
            // The unique first name is also the text the enquiry search filters on, so the page
            // below holds only this test's enquiry.
            var firstName = "Enq" + Guid.NewGuid().ToString("N").Substring(0, 6);
            var customer = NewCustomer(firstName);
            var service = Fixture.Resolve<IAlternateChannelServiceEnquiryAppService>();
            var added = service.AddNewAlternateChannelServiceEnquiry(new AlternateChannelServiceEnquiryDTO { CustomerId = customer.Id, ServiceType = 3, TransactionCode = "MB100" }, Fixture.ServiceHeader);
            // Right after the add, the customer has a pending enquiry of service type 3, so
            // validation returns true.
            Assert.True(service.ValidatePendingAlternateChannelServiceEnquiries(customer.Id, 3, Fixture.ServiceHeader));

            // Searches today's Pending enquiries of type 3 for this customer's name. The page is
            // then handed to fulfilment unchanged.
            var page = service.FindAlternateChannelServiceEnquiries(DateTime.Today, DateTime.Today, (int)AlternateChannelServiceStatusType.Pending, 3, firstName, (int)CustomerFilter.Name, 0, 10, Fixture.ServiceHeader);
            // Fulfilling the whole page is what should take the enquiry out of the pending set
            // checked at the end.
            Assert.True(service.FulFillAlternateChannelServiceEnquiries(page.PageCollection, Fixture.ServiceHeader));

            // The page holds exactly the enquiry added above, so fulfilment acted on that one row
            // only.
            Assert.Equal(added.Id, page.PageCollection.Single().Id);
            Assert.False(service.ValidatePendingAlternateChannelServiceEnquiries(customer.Id, 3, Fixture.ServiceHeader));
        }

        [Fact]
        public void UpdatingTheIndicatorsOfAChannelReplacesThem()
        {
            var type = NewChannelType();
            var service = Fixture.Resolve<IAlternateChannelMessageTypeIndicatorAppService>();
            // Maps each code to an indicator DTO described as "MTI" plus the code.
            Func<string[], List<AlternateChannelMessageTypeIndicatorDTO>> indicators = codes => codes.Select(c => new AlternateChannelMessageTypeIndicatorDTO { MessageTypeIndicator = c, Description = "MTI " + c }).ToList();

            // The second update shares "0200" with the first, drops "0100" and adds "0400". The
            // expected result tells a replacement apart from a merge, which would also keep
            // "0100".
            service.UpdateAlternateChannelMessageTypeIndicatorCollection(type, indicators(new[] { "0100", "0200" }), Fixture.ServiceHeader);
            service.UpdateAlternateChannelMessageTypeIndicatorCollection(type, indicators(new[] { "0200", "0400" }), Fixture.ServiceHeader);

            // Sorting the codes makes the check independent of the order the service returns them
            // in.
            Assert.Equal(new[] { "0200", "0400" }, service.FindAlternateChannelMessageTypeIndicatorCollection(type, Fixture.ServiceHeader).Select(i => i.MessageTypeIndicator).OrderBy(c => c));
        }

        [Fact]
        public async Task TransactionIsRefusedOverTheLimitOfItsEntryOrWhenTheEntryIsLocked()
        {
            var type = NewChannelType();
            var service = Fixture.Resolve<IAlternateChannelConfigurationAppService>();
            // The channel gets a daily limit of 5000 and one entry for transaction type 1 with a
            // limit of 1000.
            await service.UpdateAlternateChannelConfigurationAsync(new AlternateChannelConfigurationDTO { Type = type, Description = "Agency", DailyLimit = 5000m },
                new List<AlternateChannelConfigurationEntryDTO> { new AlternateChannelConfigurationEntryDTO { TransactionType = 1, Limit = 1000m } }, Fixture.ServiceHeader);

            // 500 fits under the entry's 1000 limit and is allowed. 1500 exceeds it and is
            // refused, although it is still under the 5000 daily limit.
            Assert.True(await service.IsAlternateChannelTransactionEnabledAsync(type, "254711000000", 1, 500m, Fixture.ServiceHeader));
            Assert.False(await service.IsAlternateChannelTransactionEnabledAsync(type, "254711000000", 1, 1500m, Fixture.ServiceHeader));

            var entry = await service.FindAlternateChannelConfigurationEntryAsync(type, 1, Fixture.ServiceHeader);
            // Toggling the entry found for type 1 is expected to lock it, so the 500 that passed
            // before is refused afterwards.
            await service.ToggleAlternateChannelConfigurationEntryAsync(entry.Id, Fixture.ServiceHeader);
            Assert.False(await service.IsAlternateChannelTransactionEnabledAsync(type, "254711000000", 1, 500m, Fixture.ServiceHeader));
        }

        [Fact]
        public async Task SecondEntryForATransactionTypeIsRefused()
        {
            var service = Fixture.Resolve<IAlternateChannelConfigurationAppService>();
            // This overload takes no entry list. It returns the saved configuration, whose Id is
            // needed to add entries one at a time.
            var configuration = await service.UpdateAlternateChannelConfigurationAsync(new AlternateChannelConfigurationDTO { Type = NewChannelType(), Description = "ATM" }, Fixture.ServiceHeader);
            await service.UpdateAlternateChannelConfigurationEntryAsync(configuration.Id, new AlternateChannelConfigurationEntryDTO { TransactionType = 2, Limit = 10m }, Fixture.ServiceHeader);

            // A second entry for transaction type 2, even with a different limit, is refused with
            // an InvalidOperationException carrying the message checked below.
            var exception = await Assert.ThrowsAsync<InvalidOperationException>(() => service.UpdateAlternateChannelConfigurationEntryAsync(configuration.Id, new AlternateChannelConfigurationEntryDTO { TransactionType = 2, Limit = 20m }, Fixture.ServiceHeader));

            Assert.Equal("Transaction Type Already Exists", exception.Message);
        }

        [Fact]
        public void AddedMobileLoansAreNumberedInTurnAndFoundByCode()
        {
            var service = Fixture.Resolve<IMobileLoanAppService>();

            // Both loans use the seeded loan product, so their product description can be checked
            // against known seed data.
            var first = service.AddNewMobileLoan(new MobileLoanDTO { LoanProductId = Seeded.LoanProductId, Description = "Okoa", TermInMonths = 1, AnnualPercentageRate = 12m }, Fixture.ServiceHeader);
            var second = service.AddNewMobileLoan(new MobileLoanDTO { LoanProductId = Seeded.LoanProductId, Description = "Jijenge", TermInMonths = 3, AnnualPercentageRate = 14m }, Fixture.ServiceHeader);

            // Codes are expected to be consecutive. For example, if the first loan gets code 7,
            // the second gets 8.
            Assert.Equal(first.Code + 1, second.Code);
            var found = service.FindMobileLoan(second.Code, Fixture.ServiceHeader);
            Assert.Equal(second.Id, found.Id);
            // The loan's product description is filled in from the seeded product, not from the
            // loan's own Description.
            Assert.Equal("Development Loan", found.LoanProductDescription);
        }
    }
}
