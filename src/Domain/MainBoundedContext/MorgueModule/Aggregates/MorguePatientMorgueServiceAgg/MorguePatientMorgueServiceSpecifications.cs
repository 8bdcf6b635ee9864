/*
 * Supplies a filter that selects the service links whose MorguePatientId equals the given id, so
 * callers can list the services recorded for one patient.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.MorguePatientMorgueServiceAgg
{
    public static class MorguePatientMorgueServiceSpecifications
    {
        public static Specification<MorguePatientMorgueService> WithMorguePatientId(Guid morguePatientId)
        {
            return new DirectSpecification<MorguePatientMorgueService>(s => s.MorguePatientId == morguePatientId);
        }
    }
}
