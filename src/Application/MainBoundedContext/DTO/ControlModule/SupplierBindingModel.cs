/*
 * Input model for a supplier: a Description is required, CreditPeriod may not be negative, and
 * Validate requires a SupplierTypeId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class SupplierBindingModel : BindingModelBase, IValidatableObject
    {
        public Guid SupplierTypeId { get; set; }

        [Required]
        public string Description { get; set; }

        /// <summary>
        /// Zero is within range, so an unset CreditPeriod passes.
        /// </summary>
        [Range(0, int.MaxValue)]
        public int CreditPeriod { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (SupplierTypeId == Guid.Empty)
                yield return new ValidationResult("SupplierTypeId is required.", new[] { "SupplierTypeId" });
        }
    }
}
