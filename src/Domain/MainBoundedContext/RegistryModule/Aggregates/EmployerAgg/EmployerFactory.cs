/*
 * Turns a flat list of employer settings into an Employer with a fresh identity. Each property,
 * including the enforce and throttle flags, is copied straight from its argument with no checks or
 * defaults applied.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.EmployerAgg
{
    public static class EmployerFactory
    {
        /// <summary>
        /// Address is stored exactly as passed, so a null address stays null on the entity.
        /// </summary>
        public static Employer CreateEmployer(Guid? parentId, string description, Address address, string companyCode, int type, DateTime loanClassificationDate, int loanInterestArrearsGracePeriod,
            int maximumGuarantees, bool throttleScoring, bool enforceLoanClassificationDate, bool enforceMaximumGuarantees, bool throttleInternalLoaning)
        {
            var employer = new Employer
            {
                ParentId = parentId,
                Description = description,
                Address = address,
                CompanyCode = companyCode,
                Type = type,
                LoanClassificationDate = loanClassificationDate,
                LoanInterestArrearsGracePeriod = loanInterestArrearsGracePeriod,
                MaximumGuarantees = maximumGuarantees,
                ThrottleScoring = throttleScoring,
                EnforceLoanClassificationDate = enforceLoanClassificationDate,
                EnforceMaximumGuarantees = enforceMaximumGuarantees,
                ThrottleInternalLoaning = throttleInternalLoaning
            };

            // The identity is generated after the initializer. IsLocked is never set here, so a
            // new employer starts unlocked (false).
            employer.GenerateNewIdentity();

            return employer;
        }
    }
}
