/*
 * Input for registering a morgue patient. Attributes require first and last names, and Validate
 * adds the checks the attributes cannot express.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.MorgueModule
{
    public class MorguePatientBindingModel : BindingModelBase, IValidatableObject
    {
        public Guid BedId { get; set; }

        [Required(ErrorMessage = "First name is required.")]
        public string IndividualFirstName { get; set; }

        [Required(ErrorMessage = "Last name is required.")]
        public string IndividualLastName { get; set; }

        public DateTime DeathDate { get; set; }

        public DateTime RegistrationDate { get; set; }

        /// <summary>
        /// Yields each failure separately, keyed to its property, so both problems can be reported
        /// at once.
        /// </summary>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // BedId is a non-nullable Guid, so an unset bed arrives as Guid.Empty rather than
            // null.
            if (BedId == Guid.Empty)
                yield return new ValidationResult("Bed is required.", new[] { "BedId" });

            // Equal dates pass; a death on the 5th with registration on the 4th fails.
            if (DeathDate > RegistrationDate)
                yield return new ValidationResult("Date of death cannot be after the date of registration.", new[] { "DeathDate" });
        }
    }
}
