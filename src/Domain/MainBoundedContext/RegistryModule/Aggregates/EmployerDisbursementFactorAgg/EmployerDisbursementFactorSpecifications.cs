/*
 * Builds a filter that keeps only the disbursement factors of one employer, matched by exact
 * EmployerId equality.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.EmployerDisbursementFactorAgg
{
    public static class EmployerDisbursementFactorSpecifications
    {
        public static Specification<EmployerDisbursementFactor> EmployerDisbursementFactorWithEmployerId(Guid employerId)
        {
            return new DirectSpecification<EmployerDisbursementFactor>(c => c.EmployerId == employerId);
        }
    }
}
