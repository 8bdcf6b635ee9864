/*
 * Describes a standing order that links an optional benefactor customer account to a required
 * beneficiary customer account. It holds Duration, Schedule and Charge value objects, a trigger
 * number, an amount per period split into principal and interest, a parallel set of fuzzy amounts,
 * remarks and a chargeable flag. IsLocked changes only through Lock and UnLock.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.StandingOrderAgg
{
    public class StandingOrder : Entity
    {
        /// <summary>
        /// This id is nullable, unlike the beneficiary id, so an order may have no benefactor
        /// account.
        /// </summary>
        public Guid? BenefactorCustomerAccountId { get; set; }

        public virtual CustomerAccount BenefactorCustomerAccount { get; set; }

        public Guid BeneficiaryCustomerAccountId { get; set; }

        public virtual CustomerAccount BeneficiaryCustomerAccount { get; set; }

        public Guid? CreditTypeId { get; set; }

        public Duration Duration { get; set; }

        public Schedule Schedule { get; set; }

        public Charge Charge { get; set; }

        public int Trigger { get; set; }

        public decimal PaymentPerPeriod { get; set; }

        public decimal Principal { get; set; }

        public decimal Interest { get; set; }

        public decimal FuzzyPaymentPerPeriod { get; set; }

        public decimal FuzzyPrincipal { get; set; }

        public decimal FuzzyInterest { get; set; }

        public string Remarks { get; set; }

        public bool Chargeable { get; set; }

        public bool IsLocked { get; private set; }

        public void Lock()
        {
            IsLocked = true;
        }

        public void UnLock()
        {
            IsLocked = false;
        }
    }
}
