/*
 * Exercises enrollment requests: scoring and a single audit, creating a customer from an identity
 * register response, refusing a repeated identity card number, and posting a registration deposit.
 * Request builds each DTO with its own new membership class tied to the seeded savings product,
 * and sets both bypass flags. A test clears a flag when it needs the check. The Edms collection
 * keeps these tests from running in parallel with the other classes in that collection.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.RegistryModule.Services;
using Application.MainBoundedContext.Services;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.RegistryModule
{
    [Collection("Edms")]
    public class EnrollmentRequestTests
    {
        private readonly IEnrollmentRequestAppService _service = Fixture.Resolve<IEnrollmentRequestAppService>();

        private static EnrollmentRequestDTO Request(string identityCardNumber, Guid? numberingSeriesId = null)
        {
            // A new membership class is created on every call, including both calls in the
            // duplicate test, so the refusal there comes from the identity card number and not
            // from a shared class.
            var membershipClass = Fixture.Resolve<IMembershipClassAppService>().AddNewMembershipClass(new MembershipClassDTO { Description = "Enrollees", PrincipalSavingsProductId = Seeded.SavingsProductId, CustomerType = (int)CustomerType.IndividualCustomer, NumberingSeriesId = numberingSeriesId }, Fixture.ServiceHeader);

            return new EnrollmentRequestDTO
            {
                MembershipClassId = membershipClass.Id,
                MembershipClassCustomerType = (byte)CustomerType.IndividualCustomer,
                IndividualFirstName = "Akinyi",
                IndividualLastName = "Otieno",
                IndividualIdentityCardNumber = identityCardNumber,
                BypassIprsKYCValidation = true,
                BypassMpesaKYCValidation = true
            };
        }

        [Fact]
        public void BypassedRequestIsFoundWithFullScoreAndIsAuditedOnce()
        {
            var added = _service.AddNewEnrollmentRequest(Request("40000001"), Fixture.ServiceHeader);

            var found = Assert.Single(_service.FindEnrollmentRequestsByIdentityCardNumber("40000001", true, Fixture.ServiceHeader));
            Assert.Equal(added.Id, found.Id);
            // With both bypass flags set, the request is expected to score the full 100 and to
            // wait as Pending.
            Assert.Equal(100d, found.OverallScore);
            Assert.Equal((int)BatchStatus.Pending, found.Status);

            found.AuditRemarks = "Documents seen";
            Assert.True(_service.AuditEnrollmentRequest(found, (int)BatchAuthOption.Post, Fixture.ServiceHeader));
            // Auditing the same request a second time must fail, so a request can be audited only
            // once.
            Assert.False(_service.AuditEnrollmentRequest(found, (int)BatchAuthOption.Post, Fixture.ServiceHeader));
            Assert.Equal((int)BatchStatus.Audited, _service.FindEnrollmentRequest(added.Id, Fixture.ServiceHeader).Status);
        }

        [Fact]
        public void RegisterResponseMakesTheCustomerAtTheFirstBranchWithItsAccountNumber()
        {
            var request = Request("40000003", Seeded.NumberingSeriesId);
            // With this bypass cleared, the test relies on the register response synced below to
            // create the customer.
            request.BypassIprsKYCValidation = false;
            var added = _service.AddNewEnrollmentRequest(request, Fixture.ServiceHeader);

            Assert.True(_service.SyncAdhocPopulationRegisterQueryResponse(added.Id, new AdhocPopulationRegisterQueryDTO { FirstName = "Akinyi", Surname = "Otieno", IdentityNumber = "40000003" }, Fixture.ServiceHeader));

            var customer = Assert.Single(Fixture.Resolve<ICustomerAppService>().FindCustomersByIdentityCardNumber("40000003", true, Fixture.ServiceHeader));
            // The customer must be placed at the seeded branch and receive an account number.
            Assert.Equal(Seeded.BranchId, customer.BranchId);
            Assert.NotNull(customer.AccountNumber);
        }

        [Fact]
        public void RequestWithAnIdentityAlreadyRequestedIsRefused()
        {
            _service.AddNewEnrollmentRequest(Request("40000002"), Fixture.ServiceHeader);

            Assert.Throws<InvalidOperationException>(() => _service.AddNewEnrollmentRequest(Request("40000002"), Fixture.ServiceHeader));
        }

        [Fact]
        public async Task RegistrationDepositIsPostedFromTheTerminalAccountToTheSavingsProductAccount()
        {
            // The cutoff is tomorrow so that postings dated today fall within the balance.
            Task<decimal> Balance(Guid id) => Fixture.Resolve<ISqlCommandAppService>().FindGlAccountBalanceAsync(id, DateTime.Today.AddDays(1), 0, Fixture.ServiceHeader);
            var request = Request("40000004");
            request.TransID = "SEED000074";
            _service.AddNewEnrollmentRequest(request, Fixture.ServiceHeader);
            // Alternate channel type 1 is registered on the request's class; the same value 1 is
            // passed to the posting call below.
            Fixture.Resolve<IMembershipClassAppService>().UpdateMembershipClassAlternateChannels(request.MembershipClassId.Value, new List<MembershipClassAlternateChannelDTO> { new MembershipClassAlternateChannelDTO { AlternateChannelType = 1 } }, Fixture.ServiceHeader);
            // The savings balance is read before posting, so the check below measures only the
            // 1000 added by this posting.
            var savingsBalance = await Balance(Seeded.Id(2010));

            // The first argument repeats the TransID set on the request above.
            Assert.True(_service.PostEnrollmentRequestMobileToBankRequest("SEED000074", Seeded.CustomerId, 1, Fixture.ServiceHeader));
            // This account must end at exactly -1000, so the test expects it to hold nothing else
            // when it starts.
            Assert.Equal(-1000m, await Balance(Seeded.Id(1040)));
            Assert.Equal(savingsBalance + 1000m, await Balance(Seeded.Id(2010)));
        }
    }
}
