/*
 * Holds one disbursement-day band of a loan product, from a lower to an upper day limit, with its
 * grace period and two flags for prorated interest: whether it is capitalized and whether it is
 * recovered upfront.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.LoanProductAgg
{
    public class LoanProductAuxiliaryDisbursementFactor : Entity
    {
        public Guid LoanProductId { get; set; }

        public virtual LoanProduct LoanProduct { get; set; }

        public int DisbursementDayLowerLimit { get; set; }

        public int DisbursementDayUpperLimit { get; set; }

        public int GracePeriod { get; set; }

        public bool CapitalizeProratedInterest { get; set; }

        public bool RecoverProratedInterestUpfront { get; set; }
    }
}
