/*
 * Builds an EmployerDisbursementFactor for one employer by copying each argument into its
 * property, then assigns a new identity before returning it.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.EmployerDisbursementFactorAgg
{
    public static class EmployerDisbursementFactorFactory
    {
        /// <summary>
        /// The disbursementDays argument fills the singular DisbursementDay property.
        /// </summary>
        public static EmployerDisbursementFactor CreateEmployerDisbursementFactor(Guid employerId, NumericRange disbursementDays, int gracePeriod, int standingOrderTrigger, bool capitalizeProratedInterest, bool recoverProratedInterestUpfront)
        {
            var employerDisbursementFactor = new EmployerDisbursementFactor
            {
                EmployerId = employerId,
                DisbursementDay = disbursementDays,
                GracePeriod = gracePeriod,
                StandingOrderTrigger = standingOrderTrigger,
                CapitalizeProratedInterest = capitalizeProratedInterest,
                RecoverProratedInterestUpfront = recoverProratedInterestUpfront
            };

            // Called last, after every field is set, so the returned factor already carries its
            // own Id.
            employerDisbursementFactor.GenerateNewIdentity();

            return employerDisbursementFactor;
        }
    }
}
