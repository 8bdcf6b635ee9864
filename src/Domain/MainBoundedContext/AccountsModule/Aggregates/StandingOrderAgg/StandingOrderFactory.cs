/*
 * Builds a new StandingOrder from the values the caller supplies and gives it a fresh identity
 * before returning it. Nothing is validated or saved here.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.StandingOrderAgg
{
    public static class StandingOrderFactory
    {
        /// <summary>
        /// Copies the trigger, the amounts, the remarks and the chargeable flag unchanged, with no
        /// range or sign checks.
        /// </summary>
        public static StandingOrder CreateStandingOrder(Guid benefactorCustomerAccountId, Guid beneficiaryCustomerAccountId, Guid? creditTypeId, Duration duration, Schedule schedule, Charge charge, int trigger, decimal paymentPerPeriod, decimal principal, decimal interest, decimal fuzzyPaymentPerPeriod, decimal fuzzyPrincipal, decimal fuzzyInterest, string remarks, bool chargeable)
        {
            // A Guid.Empty benefactor is stored as null, so an order without a source account has
            // no benefactor id. The beneficiary id is copied as given, even when it is empty.
            var standingOrder = new StandingOrder
            {
                BenefactorCustomerAccountId = benefactorCustomerAccountId == Guid.Empty ? (Guid?)null : benefactorCustomerAccountId,
                BeneficiaryCustomerAccountId = beneficiaryCustomerAccountId,
                CreditTypeId = creditTypeId,
                Duration = duration,
                Schedule = schedule,
                Charge = charge,
                Trigger = trigger,
                PaymentPerPeriod = paymentPerPeriod,
                Principal = principal,
                Interest = interest,
                FuzzyPaymentPerPeriod = fuzzyPaymentPerPeriod,
                FuzzyPrincipal = fuzzyPrincipal,
                FuzzyInterest = fuzzyInterest,
                Remarks = remarks,
                Chargeable = chargeable
            };

            // The identity is assigned only after every field is set, so callers never supply one.
            standingOrder.GenerateNewIdentity();

            return standingOrder;
        }
    }
}
