/*
 * Data holder for a witness linked to a point-of-sale agency by PointOfSaleAgencyId, with names, a
 * designation and an int salutation code.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.PointOfSaleAgencyWitnessAgg
{
    public class PointOfSaleAgencyWitness : Entity
    {
        public Guid PointOfSaleAgencyId { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Designation { get; set; }

        public int Salutation { get; set; }
    }
}
