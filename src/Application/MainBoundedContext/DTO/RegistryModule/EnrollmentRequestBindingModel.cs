/*
 * Validates an enrollment request: four links by the [Required] attribute, and the name rule in
 * code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class EnrollmentRequestBindingModel : BindingModelBase, IValidatableObject
    {
        /// <summary>
        /// [Required] on a nullable Guid refuses only null, so Guid.Empty passes;
        /// CustomerBindingModel, by contrast, checks for Guid.Empty in code.
        /// </summary>
        [Required(ErrorMessage = "Employer is required.")]
        public Guid? EmployerId { get; set; }

        [Required(ErrorMessage = "Duty station is required.")]
        public Guid? DutyStationId { get; set; }

        [Required(ErrorMessage = "Administrative division is required.")]
        public Guid? AdministrativeDivisionId { get; set; }

        [Required(ErrorMessage = "Membership class is required.")]
        public Guid? MembershipClassId { get; set; }

        public string IndividualFirstName { get; set; }

        public string IndividualLastName { get; set; }

        public string NonIndividualDescription { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // Whitespace counts as blank; a description alone, or both names, satisfy the rule.
            // When the model is run through the DataAnnotations Validator, this check runs only
            // after the attributes pass.
            if (string.IsNullOrWhiteSpace(NonIndividualDescription) && (string.IsNullOrWhiteSpace(IndividualFirstName) || string.IsNullOrWhiteSpace(IndividualLastName)))
                yield return new ValidationResult("First and last name, or a description, are required.", new[] { "IndividualFirstName" });
        }
    }
}
