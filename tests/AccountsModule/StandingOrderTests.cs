/*
 * Exercises the standing-order service against freshly seeded accounts. It covers the derived
 * payment of an added order, refusal of a second order with the same trigger, refusal of an update
 * that moves a saving order's start into the past, disregarding history by transaction origin, and
 * reading back the beneficiary product's description. NewOrder seeds a new benefactor and
 * beneficiary account on every call, so tests never share accounts.
 */
using System;
using System.Linq;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.SavingsProductAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.StandingOrderHistoryAgg;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.AccountsModule
{
    public class StandingOrderTests
    {
        /// <summary>
        /// Returns a one-year order that starts today, with a Loan beneficiary and away-from-zero
        /// rounding. Principal and interest have three decimals so that rounding shows up in the
        /// derived payment.
        /// </summary>
        private static StandingOrderDTO NewOrder(int trigger)
        {
            return new StandingOrderDTO
            {
                BenefactorCustomerAccountId = Seed.CustomerAccount("Benefactor").Id,
                BeneficiaryCustomerAccountId = Seed.CustomerAccount("Beneficiary", (int)ProductCode.Loan).Id,
                Trigger = trigger,
                DurationStartDate = DateTime.Today,
                DurationEndDate = DateTime.Today.AddYears(1),
                ScheduleFrequency = 12,
                BeneficiaryProductProductCode = (int)ProductCode.Loan,
                BeneficiaryProductRoundingType = (int)RoundingType.AwayFromZero,
                Principal = 1000.456m,
                Interest = 83.334m
            };
        }

        [Fact]
        public void LoanRepaymentIsRoundedAndASecondOrderOfTheTriggerIsRefused()
        {
            var service = Fixture.Resolve<IStandingOrderAppService>();
            var order = NewOrder((int)StandingOrderTrigger.Immediate);

            var added = service.AddNewStandingOrder(order, Fixture.ServiceHeader);

            // 1000.456 principal plus 83.334 interest is 1083.790, which the assertion expects as
            // 1083.79 at two decimals.
            Assert.Equal(1083.79m, added.PaymentPerPeriod);
            // The beneficiary account was created for this order alone, so the lookup must return
            // exactly one order, the one just added.
            Assert.Equal(added.Id, service.FindStandingOrdersByBeneficiaryCustomerAccountId(order.BeneficiaryCustomerAccountId, Fixture.ServiceHeader).Single().Id);

            // The same DTO is submitted again, with the same accounts and the Immediate trigger.
            // The service must throw, and its message must name the trigger in quotes.
            var exception = Assert.Throws<InvalidOperationException>(() => service.AddNewStandingOrder(order, Fixture.ServiceHeader));
            Assert.Contains("'Immediate'", exception.Message);
        }

        [Fact]
        public void SavingOrderCannotBeMovedToAPastStartDate()
        {
            var service = Fixture.Resolve<IStandingOrderAppService>();
            var added = service.AddNewStandingOrder(NewOrder((int)StandingOrderTrigger.SaveForADeclaredPeriod), Fixture.ServiceHeader);

            // Only the start date changes, to one day before today, and that alone must make the
            // update throw.
            added.DurationStartDate = DateTime.Today.AddDays(-1);

            Assert.Throws<InvalidOperationException>(() => service.UpdateStandingOrder(added, Fixture.ServiceHeader));
        }

        [Fact]
        public void ExecutionsOfATransactionAreDisregarded()
        {
            var service = Fixture.Resolve<IStandingOrderAppService>();
            var added = service.AddNewStandingOrder(NewOrder((int)StandingOrderTrigger.Immediate), Fixture.ServiceHeader);
            var transactionOriginIdentifier = Guid.NewGuid();
            // The history row is written straight through Fixture.Add and tagged with a fresh
            // origin id, so disregarding by that id can reach only this row.
            Fixture.Add(new StandingOrderHistory { StandingOrderId = added.Id, TransactionOriginIdentifier = transactionOriginIdentifier, Principal = 900m, BenefactorCustomerAccountId = added.BenefactorCustomerAccountId });

            Assert.True(service.DisregardStandingOrderHistory(transactionOriginIdentifier, Fixture.ServiceHeader));

            var history = service.FindStandingOrderHistory(added.Id, 0, 10, Fixture.ServiceHeader).PageCollection.Single();
            Assert.True(history.Disregard);
            // The disregarding user is recorded as the application user name carried by the
            // service header.
            Assert.Equal(Fixture.ServiceHeader.ApplicationUserName, history.DisregardedBy);
        }

        [Fact]
        public void FoundOrderShowsItsBeneficiaryProduct()
        {
            var branch = Tests.Seed.Branch("Kiambu");
            var product = Fixture.Add(new SavingsProduct { Code = 12, Description = "Holiday Savings", ChartOfAccountId = Seed.ChartOfAccount("Holiday Savings", 2012).Id });
            var order = NewOrder((int)StandingOrderTrigger.Immediate);
            // The beneficiary is swapped for a Savings account at a new branch that points to the
            // product seeded above, so the description read back can only come from that product.
            order.BeneficiaryCustomerAccountId = Fixture.Add(CustomerAccountFactory.CreateCustomerAccount(Seed.Customer("Achieng", branch.Id).Id, branch.Id, null, (int)ProductCode.Savings, product.Id, 12, 1, null)).Id;
            var service = Fixture.Resolve<IStandingOrderAppService>();

            var added = service.AddNewStandingOrder(order, Fixture.ServiceHeader);

            // With true as the third argument, the found order must carry the beneficiary
            // product's description.
            Assert.Equal("Holiday Savings", service.FindStandingOrder(added.Id, Fixture.ServiceHeader, true).BeneficiaryProductDescription);
        }
    }
}
