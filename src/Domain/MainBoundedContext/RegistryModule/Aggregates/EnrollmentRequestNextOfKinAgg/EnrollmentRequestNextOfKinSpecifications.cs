/*
 * Builds a filter that keeps the next of kin records of one enrollment request, matched by exact
 * EnrollmentRequestId.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.EnrollmentRequestNextOfKinAgg
{
    public static class EnrollmentRequestNextOfKinSpecifications
    {
        public static Specification<EnrollmentRequestNextOfKin> EnrollmentRequestNextOfKinWithEnrollmentRequestId(Guid enrollmentRequestId)
        {
            return new DirectSpecification<EnrollmentRequestNextOfKin>(c => c.EnrollmentRequestId == enrollmentRequestId);
        }
    }
}
