/*
 * Gives one specification over pay slips: those whose CustomerId equals the given id, with no
 * status or date condition.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.PaySlipAgg
{
    public static class PaySlipSpecifications
    {
        public static Specification<PaySlip> PaySlipWithCustomerId(Guid customerId)
        {
            return new DirectSpecification<PaySlip>(c => c.CustomerId == customerId);
        }
    }
}
