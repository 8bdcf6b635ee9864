/*
 * Carries a vehicle owned by a customer and assigned to a route, with serial, registration, fleet
 * and document reference numbers. It is validated in two layers: a Required attribute on the
 * registration number, and Validate for the two ids.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.VehicleFleetModule
{
    public class VehicleDTO : BindingModelBase, IValidatableObject
    {
        public Guid Id { get; set; }

        public Guid CustomerId { get; set; }

        public Guid VehicleRouteId { get; set; }

        public string VehicleRouteDescription { get; set; }

        public int SerialNumber { get; set; }

        [Required(ErrorMessage = "Registration number is required.")]
        public string RegistrationNumber { get; set; }

        public string FleetNumber { get; set; }

        public string DocumentReferenceNumber { get; set; }

        public string Remarks { get; set; }

        public bool IsLocked { get; set; }

        public DateTime CreatedDate { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // A Guid can never be null, so Required would pass an unset id; comparing with
            // Guid.Empty is what catches a missing customer or route, and each result names its
            // member so the message lands on that field.
            if (CustomerId == Guid.Empty)
                yield return new ValidationResult("Customer is required.", new[] { "CustomerId" });

            if (VehicleRouteId == Guid.Empty)
                yield return new ValidationResult("Route is required.", new[] { "VehicleRouteId" });
        }
    }
}
