/*
 * Covers the bancassurance services: insurance types, products, clients, policies, payments,
 * claims and claim callbacks. Each test adds records through a service and finds them again by
 * text, reference or filter. Unique gives descriptions, identity numbers and policy numbers a
 * random suffix, so those searches match only the current test's records. Some tests check the
 * third-party workflow, in which a stored response or a notified flag takes a client or claim off
 * the notifiable queue. One test goes through Fixture.Execute with a method name and JSON
 * arguments instead of calling the service.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.BancassuranceModule.Services;
using Application.MainBoundedContext.DTO.BancassuranceModule;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.BancassuranceModule
{
    public class BancassuranceTests
    {
        /// <summary>
        /// Appends the first eight hex characters of a new Guid to the prefix, so "ID" becomes "ID"
        /// followed by eight random characters.
        /// </summary>
        private static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>
        /// Every client gets the same name and mobile line, and only the identity card number
        /// varies. Calling this twice with one number is therefore how a duplicate client is made.
        /// </summary>
        private static Task<InsuranceClientDTO> AddClientAsync(string identityCardNumber)
        {
            return Fixture.Resolve<IInsuranceClientAppService>().AddInsuranceClientAsync(new InsuranceClientDTO
            {
                Type = (int)InsuranceClientType.Individual,
                Category = (int)InsuranceClientCategory.Customer,
                IndividualFirstName = "Jane",
                IndividualLastName = "Wanjiru",
                IndividualIdentityCardNumber = identityCardNumber,
                AddressMobileLine = "254700000001"
            }, Fixture.ServiceHeader);
        }

        [Fact]
        public void AddedInsuranceTypeIsFoundByTextThroughTheHost()
        {
            var description = Unique("Funeral ");

            // Fixture.Execute takes the method name followed by its arguments as JSON and returns
            // an object, so the result is cast to the expected type.
            var added = (InsuranceTypeDTO)Fixture.Execute("IInsuranceTypeAppService.AddInsuranceTypeAsync {\"insuranceTypeDTO\": {\"Description\": \"" + description + "\"}}");
            // Searching by the unique description must return exactly the type just added.
            var page = (PageCollectionInfo<InsuranceTypeDTO>)Fixture.Execute("IInsuranceTypeAppService.FindInsuranceTypesAsync {\"text\": \"" + description + "\", \"pageIndex\": 0, \"pageSize\": 10}");

            Assert.Equal(added.Id, page.PageCollection.Single().Id);
        }

        [Fact]
        public async Task AddedInsuranceProductIsFoundByTheDescriptionOfItsType()
        {
            var description = Unique("Hospital cash ");
            var insuranceType = await Fixture.Resolve<IInsuranceTypeAppService>().AddInsuranceTypeAsync(new InsuranceTypeDTO { Description = description }, Fixture.ServiceHeader);
            var service = Fixture.Resolve<IInsuranceProductAppService>();

            var added = await service.AddInsuranceProductAsync(new InsuranceProductDTO { InsuranceTypeId = insuranceType.Id, ChartOfAccountId = Guid.NewGuid(), Description = "Bronze cover" }, Fixture.ServiceHeader);

            // The product is expected to be found by its type's description, not by its own
            // "Bronze cover" description.
            Assert.Equal(added.Id, (await service.FindInsuranceProductsAsync(description, 0, 10, Fixture.ServiceHeader)).PageCollection.Single().Id);
        }

        [Fact]
        public async Task InsuranceProductWithoutTypeIsRefused()
        {
            // No InsuranceTypeId is set, which the service refuses with the message asserted
            // below.
            var exception = await Assert.ThrowsAsync<InvalidOperationException>(() => Fixture.Resolve<IInsuranceProductAppService>()
                .AddInsuranceProductAsync(new InsuranceProductDTO { ChartOfAccountId = Guid.NewGuid(), Description = "Orphan" }, Fixture.ServiceHeader));

            Assert.Equal("Insurance type is required.", exception.Message);
        }

        [Fact]
        public async Task AddedClientIsFoundByNameAndASecondClientWithItsIdentityCardIsRefused()
        {
            var identityCardNumber = Unique("ID");
            var added = await AddClientAsync(identityCardNumber);

            // Searches Individual clients by identification number, so the unique number yields
            // this client.
            var page = await Fixture.Resolve<IInsuranceClientAppService>().FindInsuranceClientsAsync((int)InsuranceClientType.Individual, identityCardNumber, (int)InsuranceClientFilter.IdentificationNumber, 0, 10, Fixture.ServiceHeader);

            // FullName joins the first and last name with a space.
            Assert.Equal("Jane Wanjiru", page.PageCollection.Single(c => c.Id == added.Id).FullName);
            // Adding the same identity card number a second time raises ArgumentException rather
            // than InvalidOperationException.
            var exception = await Assert.ThrowsAsync<ArgumentException>(() => AddClientAsync(identityCardNumber));
            Assert.Equal("Client exists already", exception.Message);
        }

        [Fact]
        public async Task ThirdPartyResponseTakesTheClientOffTheNotifiableQueue()
        {
            var service = Fixture.Resolve<IInsuranceClientAppService>();
            var added = await AddClientAsync(Unique("ID"));
            // A new client is expected on the notifiable queue before any third-party response is
            // recorded.
            Assert.Contains((await service.FindThirdPartyNotifiableInsuranceClientsAsync(1000, 1, Fixture.ServiceHeader)).PageCollection, c => c.Id == added.Id);

            // The response is JSON, and its guid value becomes the client's ThirdPartyReference.
            Assert.True(await service.UpdateInsuranceClientThirdPartyResponseAsync(added.Id, "{\"guid\": \"ASP-1\", \"active\": true}", Fixture.ServiceHeader));

            Assert.Equal("ASP-1", (await service.FindInsuranceClientAsync(added.Id, Fixture.ServiceHeader)).ThirdPartyReference);
            // Once a response is stored, the client drops off the queue.
            Assert.DoesNotContain((await service.FindThirdPartyNotifiableInsuranceClientsAsync(1000, 1, Fixture.ServiceHeader)).PageCollection, c => c.Id == added.Id);
        }

        [Fact]
        public async Task AddedPaymentCarriesTheReferenceOfItsPolicy()
        {
            var client = await AddClientAsync(Unique("ID"));
            var policyNumber = Unique("PN");
            var policies = Fixture.Resolve<IInsurancePolicyAppService>();
            var policy = await policies.AddInsurancePolicyAsync(new InsurancePolicyDTO { InsuranceClientId = client.Id, ThirdPartyReference = "POL-9", PolicyNumber = policyNumber }, Fixture.ServiceHeader);
            var payments = Fixture.Resolve<IInsurancePaymentAppService>();

            // The policy's ThirdPartyReference is expected on the payment when it is read back, as
            // InsurancePolicyThirdPartyReference.
            var payment = await payments.AddInsurancePaymentAsync(new InsurancePaymentDTO { InsurancePolicyId = policy.Id, AmountInCents = 50000m, MNOReference = "QX12" }, Fixture.ServiceHeader);

            Assert.Equal("POL-9", (await payments.FindInsurancePaymentAsync(payment.Id, Fixture.ServiceHeader)).InsurancePolicyThirdPartyReference);
            // Policies can also be found by their unique policy number.
            Assert.Equal(policy.Id, (await policies.FindInsurancePoliciesAsync(policyNumber, (int)InsurancePolicyFilter.PolicyNumber, 0, 10, Fixture.ServiceHeader)).PageCollection.Single().Id);
        }

        [Fact]
        public async Task NotifiedClaimLeavesTheNotifiableQueue()
        {
            var client = await AddClientAsync(Unique("ID"));
            var service = Fixture.Resolve<IInsuranceClaimAppService>();
            var claim = await service.AddInsuranceClaimAsync(new InsuranceClaimDTO { InsuranceClientId = client.Id, ClaimBenefitType = 1, Status = "Pending" }, Fixture.ServiceHeader);
            Assert.Contains((await service.FindThirdPartyNotifiableInsuranceClaimsAsync(1000, 1, Fixture.ServiceHeader)).PageCollection, c => c.Id == claim.Id);

            // Setting the flag and saving the claim is what takes it off the queue.
            claim.IsThirdPartyNotified = true;
            Assert.True(await service.UpdateInsuranceClaimAsync(claim, Fixture.ServiceHeader));

            Assert.DoesNotContain((await service.FindThirdPartyNotifiableInsuranceClaimsAsync(1000, 1, Fixture.ServiceHeader)).PageCollection, c => c.Id == claim.Id);
        }

        [Fact]
        public async Task AddedCallbackIsFoundByTheReferenceOfItsClientAndCarriesItsMobileLine()
        {
            var client = await AddClientAsync(Unique("ID"));
            var reference = Unique("CUS");
            // Gives the client a unique third-party reference, which the callback search below
            // uses.
            await Fixture.Resolve<IInsuranceClientAppService>().UpdateInsuranceClientThirdPartyResponseAsync(client.Id, "{\"guid\": \"" + reference + "\"}", Fixture.ServiceHeader);
            var service = Fixture.Resolve<IInsuranceClaimCallbackAppService>();

            var callback = await service.AddInsuranceClaimCallbackAsync(new InsuranceClaimCallbackDTO { InsuranceClientId = client.Id, Count = 1, Open = true }, Fixture.ServiceHeader);

            // Callbacks are found through their client's third-party reference using the
            // InsuranceClientThirdPartyReference filter.
            var found = (await service.FindInsuranceClaimCallbacksAsync(reference, (int)InsuranceClaimCallbackFilter.InsuranceClientThirdPartyReference, 0, 10, Fixture.ServiceHeader)).PageCollection.Single();
            Assert.Equal(callback.Id, found.Id);
            // MSISDN is expected to equal the AddressMobileLine set in AddClientAsync.
            Assert.Equal("254700000001", found.MSISDN);
        }
    }
}
