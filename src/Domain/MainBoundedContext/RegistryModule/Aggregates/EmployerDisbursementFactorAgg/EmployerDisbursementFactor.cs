/*
 * Disbursement settings for one employer, linked through EmployerId: a NumericRange of
 * disbursement days, a grace period, a standing order trigger and two flags for prorated interest.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.EmployerDisbursementFactorAgg
{
    public class EmployerDisbursementFactor : Entity
    {
        public Guid EmployerId { get; set; }

        public NumericRange DisbursementDay { get; set; }

        public int GracePeriod { get; set; }

        public int StandingOrderTrigger { get; set; }

        public bool CapitalizeProratedInterest { get; set; }

        public bool RecoverProratedInterestUpfront { get; set; }
    }
}
