/*
 * Builds a filter that keeps the signatories of one enrollment request, matched by exact
 * EnrollmentRequestId.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.EnrollmentRequestSignatoryAgg
{
    public static class EnrollmentRequestSignatorySpecifications
    {
        public static Specification<EnrollmentRequestSignatory> EnrollmentRequestSignatoryWithEnrollmentRequestId(Guid enrollmentRequestId)
        {
            return new DirectSpecification<EnrollmentRequestSignatory>(c => c.EnrollmentRequestId == enrollmentRequestId);
        }
    }
}
