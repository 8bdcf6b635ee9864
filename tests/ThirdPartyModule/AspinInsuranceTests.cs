using System;
using System.Linq;
using Application.MainBoundedContext.DTO.BancassuranceModule;
using Application.MainBoundedContext.ThirdPartyModule.Services;
using Xunit;

namespace Tests.ThirdPartyModule
{
    /// <summary>
    /// Against the insurance platform stand-in (stubs/AspinInsurance).
    /// </summary>
    public class AspinInsuranceTests
    {
        private static string NewMsisdn()
        {
            // The upper bound of Next is exclusive, so the number is "2547" followed by exactly
            // eight digits.
            return "2547" + new Random().Next(10000000, 99999999);
        }

        [Fact]
        public void PremiumsCarryTheirProduct()
        {
            var premiums = Fixture.Resolve<IAspinInsuranceAppService>().FindInsuranceProducts(Fixture.ServiceHeader);

            Assert.Equal(3, premiums.Count);
            // Assert.Equal compares the sequences in order, so the listing order of the premiums
            // is checked too.
            Assert.Equal(new[] { "HOSPCASH", "HOSPCASH", "FUNERAL" }, premiums.Select(p => p.product_code));
            Assert.Equal("Funeral Cover", premiums.Single(p => p.amount_in_cents == "5000").product_name);
        }

        [Fact]
        public void PolicyIsActiveOncePaid()
        {
            var service = Fixture.Resolve<IAspinInsuranceAppService>();
            var msisdn = NewMsisdn();

            // "25000" must be one of HOSPCASH's premiums in cents, otherwise the purchase is
            // refused.
            var policy = service.PurchasePolicy("25000", "USSD", msisdn, "HOSPCASH", Fixture.ServiceHeader);

            Assert.Equal("Pending", policy.status);
            // A newly bought policy is still Pending and so is not yet listed as active.
            Assert.Empty(service.FindActivePolicies(msisdn, Fixture.ServiceHeader));

            var payment = service.AddPolicyPayment(new InsurancePaymentDTO { InsurancePolicyThirdPartyReference = policy.guid, AmountInCents = 25000.75m, MNOReference = "QWE123", CreatedDate = DateTime.Today }, Fixture.ServiceHeader);

            // The 25000.75 cents sent comes back as the whole-number amount "25000".
            Assert.Equal("25000", payment.amount);
            Assert.Equal(policy.guid, service.FindActivePolicies(msisdn, Fixture.ServiceHeader).Single().guid);
        }

        [Fact]
        public void ClaimIsFiledForARegisteredCustomer()
        {
            var service = Fixture.Resolve<IAspinInsuranceAppService>();
            var client = service.RegisterCustomer(new InsuranceClientDTO { Id = Guid.NewGuid(), MSISDN = NewMsisdn(), FirstName = "Jane", OtherNames = "Wanjiku", FullName = "Jane Wanjiku", IdentificationNumber = "23456789", DateOfBirth = new DateTime(1990, 3, 7) }, Fixture.ServiceHeader);

            var claim = service.InitiateClaim(new InsuranceClaimDTO { ClaimBenefitType = 2, EventDate = DateTime.Today, InsuranceClientThirdPartyReference = client.guid }, Fixture.ServiceHeader);

            // The date of birth is sent on as a yyyy-MM-dd string.
            Assert.Equal("1990-03-07", client.dob);
            // Benefit type 2 comes back under the name FuneralExpenses.
            Assert.Equal("FuneralExpenses", claim.benefit_type);
            Assert.Equal(client.guid, claim.customer_id);
        }

        [Fact]
        public void PolicyForAnAmountThatIsNoPremiumIsRefused()
        {
            var exception = Assert.Throws<InvalidOperationException>(() => Fixture.Resolve<IAspinInsuranceAppService>().PurchasePolicy("12345", "USSD", NewMsisdn(), "HOSPCASH", Fixture.ServiceHeader));

            Assert.Contains("12345 is not a premium of HOSPCASH", exception.Message);
        }
    }
}
