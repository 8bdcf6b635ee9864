/*
 * Input model for one purchase requisition line: attributes demand a Description and a positive
 * Quantity, and Validate adds the parent-link check an attribute cannot make.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class PurchaseRequisitionItemBindingModel : BindingModelBase, IValidatableObject
    {
        public Guid PurchaseRequisitionId { get; set; }

        [Required]
        public string Description { get; set; }

        /// <summary>
        /// The upper bound is decimal.MaxValue, so only the floor matters: 0 and negatives fail,
        /// 0.0001 passes.
        /// </summary>
        [Range(typeof(decimal), "0.0001", "79228162514264337593543950335")]
        public decimal Quantity { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // Guid is a value type, so an omitted id arrives as Guid.Empty, which [Required] would
            // accept.
            if (PurchaseRequisitionId == Guid.Empty)
                yield return new ValidationResult("PurchaseRequisitionId is required.", new[] { "PurchaseRequisitionId" });
        }
    }
}
