/*
 * Carries a person serving on a vehicle, including the customer behind them and an optional
 * vehicle. It also holds a type code, a required badge number with an optional expiry, and an
 * optional badge image id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.VehicleFleetModule
{
    public class VehiclePersonnelDTO : BindingModelBase, IValidatableObject
    {
        public Guid Id { get; set; }

        public Guid CustomerId { get; set; }

        public string FullName { get; set; }

        public Guid? VehicleId { get; set; }

        public string VehicleRegistrationNumber { get; set; }

        public int SerialNumber { get; set; }

        public int Type { get; set; }

        [Required(ErrorMessage = "Badge number is required.")]
        public string BadgeNumber { get; set; }

        public DateTime? BadgeExpiryDate { get; set; }

        public Guid? BadgeImageId { get; set; }

        public bool IsLocked { get; set; }

        public DateTime CreatedDate { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // Required covers only the badge number; the customer id is a non-nullable Guid, so an
            // unset one is caught by this Guid.Empty test. VehicleId is nullable and unchecked, so
            // personnel without a vehicle pass.
            if (CustomerId == Guid.Empty)
                yield return new ValidationResult("Customer is required.", new[] { "CustomerId" });
        }
    }
}
