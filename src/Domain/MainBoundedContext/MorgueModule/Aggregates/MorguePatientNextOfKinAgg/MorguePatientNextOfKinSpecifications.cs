/*
 * Filters next-of-kin records by patient alone, or by patient and the primary flag, so a caller
 * can fetch all of a patient's kin or just the primary ones.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.MorguePatientNextOfKinAgg
{
    public static class MorguePatientNextOfKinSpecifications
    {
        public static Specification<MorguePatientNextOfKin> WithMorguePatientId(Guid morguePatientId)
        {
            return new DirectSpecification<MorguePatientNextOfKin>(k => k.MorguePatientId == morguePatientId);
        }

        public static Specification<MorguePatientNextOfKin> PrimaryNextOfKin(Guid morguePatientId)
        {
            // This combines the patient filter with IsPrimary; if several kin are flagged primary,
            // all of them match.
            return WithMorguePatientId(morguePatientId) & new DirectSpecification<MorguePatientNextOfKin>(k => k.IsPrimary);
        }
    }
}
