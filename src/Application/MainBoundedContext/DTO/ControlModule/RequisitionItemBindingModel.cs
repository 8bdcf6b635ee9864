/*
 * Input model for a requisition line: attributes bound both quantities, and Validate checks the
 * two ids and that no more is received than was requested.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class RequisitionItemBindingModel : BindingModelBase, IValidatableObject
    {
        public Guid RequisitionId { get; set; }

        public Guid ItemRegisterId { get; set; }

        [Range(typeof(decimal), "0.0001", "79228162514264337593543950335")]
        public decimal Quantity { get; set; }

        /// <summary>
        /// Zero passes here, while Quantity needs at least 0.0001.
        /// </summary>
        [Range(typeof(decimal), "0", "79228162514264337593543950335")]
        public decimal QuantityReceived { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (RequisitionId == Guid.Empty)
                yield return new ValidationResult("RequisitionId is required.", new[] { "RequisitionId" });

            if (ItemRegisterId == Guid.Empty)
                yield return new ValidationResult("ItemRegisterId is required.", new[] { "ItemRegisterId" });

            // Equal values pass: Quantity 5 with QuantityReceived 5 is valid, while
            // QuantityReceived 6 yields an error on QuantityReceived.
            if (QuantityReceived > Quantity)
                yield return new ValidationResult("QuantityReceived cannot exceed Quantity.", new[] { "QuantityReceived" });
        }
    }
}
