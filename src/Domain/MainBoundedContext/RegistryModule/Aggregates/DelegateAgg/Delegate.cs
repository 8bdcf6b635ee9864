/*
 * Records a delegate as a reference to one customer through CustomerId.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.DelegateAgg
{
    public class Delegate : Entity
    {
        public Guid CustomerId { get; set; }
    }
}
