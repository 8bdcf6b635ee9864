/*
 * Links a customer, through CustomerId, to an associate identified by AssociateId, with a numeric
 * relationship code and remarks.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAssociateAgg
{
    public class CustomerAssociate : Entity
    {
        public Guid CustomerId { get; set; }

        public Guid AssociateId { get; set; }

        public int Relationship { get; set; }

        public string Remarks { get; set; }
    }
}
