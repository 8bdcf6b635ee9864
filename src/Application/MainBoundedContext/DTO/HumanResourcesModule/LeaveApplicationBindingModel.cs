/*
 * Holds what a user submits to apply for leave, checked by attributes on LeaveDays and Reason and
 * by Validate for the two ids.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.HumanResourcesModule
{
    public class LeaveApplicationBindingModel : BindingModelBase, IValidatableObject
    {
        public Guid Id { get; set; }

        public Guid EmployeeId { get; set; }

        public Guid LeaveTypeId { get; set; }

        /// <summary>
        /// The range is inclusive, so 0.5 and 366 pass and 0.4 or 367 fail; the default 0 also
        /// fails, so a value left unset is rejected.
        /// </summary>
        [Range(0.5, 366, ErrorMessage = "Leave days must be between 0.5 and 366.")]
        public double LeaveDays { get; set; }

        [Required(ErrorMessage = "Reason is required.")]
        public string Reason { get; set; }

        public DateTime DurationStartDate { get; set; }

        public DateTime DurationEndDate { get; set; }

        /// <summary>
        /// An unset Guid holds Guid.Empty, so these checks catch a missing employee or leave type.
        /// Each check yields its own error keyed to its property, so both errors can appear
        /// together; the dates are not compared here.
        /// </summary>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (EmployeeId == Guid.Empty)
                yield return new ValidationResult("Employee is required.", new[] { "EmployeeId" });

            if (LeaveTypeId == Guid.Empty)
                yield return new ValidationResult("Leave type is required.", new[] { "LeaveTypeId" });
        }
    }
}
