/*
 * Links a vehicle to a vehicle fleet product with a contribution amount, an optional customer
 * account, remarks and a lock flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.VehicleFleetModule
{
    public class VehicleProductDTO : BindingModelBase, IValidatableObject
    {
        public Guid Id { get; set; }

        public Guid VehicleId { get; set; }

        public string VehicleRegistrationNumber { get; set; }

        public Guid VehicleFleetProductId { get; set; }

        public string VehicleFleetProductDescription { get; set; }

        public Guid? CustomerAccountId { get; set; }

        public decimal Contribution { get; set; }

        public string Remarks { get; set; }

        public bool IsLocked { get; set; }

        public DateTime CreatedDate { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // Only the fleet product id is checked, by Guid.Empty since a Guid is never null.
            // VehicleId and Contribution are not checked here, so an empty vehicle id or a zero
            // contribution passes.
            if (VehicleFleetProductId == Guid.Empty)
                yield return new ValidationResult("Product is required.", new[] { "VehicleFleetProductId" });
        }
    }
}
