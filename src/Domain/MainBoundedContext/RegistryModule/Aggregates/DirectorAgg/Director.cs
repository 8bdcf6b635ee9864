/*
 * Records a director as a reference to one customer through CustomerId.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.DirectorAgg
{
    public class Director : Entity
    {
        public Guid CustomerId { get; set; }
    }
}
