/*
 * Records a witness for a point-of-sale agency by name, designation and coded salutation, with
 * audit fields.
 */
using System;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class PointOfSaleAgencyWitnessDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid PointOfSaleAgencyId { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Designation { get; set; }

        public int Salutation { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
