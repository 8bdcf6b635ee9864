/*
 * Carries one purchase order line. Attributes bound the quantities and cost, and Validate requires
 * the order id and the item register id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class PurchaseOrderItemBindingModel : BindingModelBase, IValidatableObject
    {
        public Guid PurchaseOrderId { get; set; }

        public Guid ItemRegisterId { get; set; }

        /// <summary>
        /// The ordered quantity must be at least 0.0001, so zero fails.
        /// </summary>
        [Range(typeof(decimal), "0.0001", "79228162514264337593543950335")]
        public decimal Quantity { get; set; }

        /// <summary>
        /// QuantitySupplied and UnitCost may be zero; only negatives fail.
        /// </summary>
        [Range(typeof(decimal), "0", "79228162514264337593543950335")]
        public decimal QuantitySupplied { get; set; }

        [Range(typeof(decimal), "0", "79228162514264337593543950335")]
        public decimal UnitCost { get; set; }

        /// <summary>
        /// Gives one result per unset id, so a line missing both gets two.
        /// </summary>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (PurchaseOrderId == Guid.Empty)
                yield return new ValidationResult("PurchaseOrderId is required.", new[] { "PurchaseOrderId" });

            if (ItemRegisterId == Guid.Empty)
                yield return new ValidationResult("ItemRegisterId is required.", new[] { "ItemRegisterId" });
        }
    }
}
