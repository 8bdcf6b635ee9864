/*
 * Pairs a customer with a loan product by their ids, with a publicly settable lock flag.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.ConditionalLendingAgg
{
    public class ConditionalLending : Entity
    {
        public Guid CustomerId { get; set; }

        public Guid LoanProductId { get; set; }

        public bool IsLocked { get; set; }
    }
}
