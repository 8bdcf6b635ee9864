/*
 * Carries new or edited user input, where the description is the user name and must be present.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.AdministrationModule
{
    public class UserBindingModel : BindingModelBase, IValidatableObject
    {
        public Guid Id { get; set; }

        public Guid EmployeeId { get; set; }

        public Guid RoleId { get; set; }

        [Required(ErrorMessage = "User name is required.")]
        public string Description { get; set; }

        /// <summary>
        /// Yields one result for each empty id, and each result is tagged with its property name so
        /// the error attaches to that field. For example, both ids empty gives two results, and
        /// both ids set gives none.
        /// </summary>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (EmployeeId == Guid.Empty)
                yield return new ValidationResult("Employee is required.", new[] { "EmployeeId" });

            if (RoleId == Guid.Empty)
                yield return new ValidationResult("Role is required.", new[] { "RoleId" });
        }
    }
}
