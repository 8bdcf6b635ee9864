/*
 * Carries one line to add to a goods received note and checks it. The quantity must be positive,
 * the unit cost must not be negative, and both the note id and the item register id must be set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class GoodsReceivedNoteItemBindingModel : BindingModelBase, IValidatableObject
    {
        public Guid GoodsReceivedNoteId { get; set; }

        public Guid ItemRegisterId { get; set; }

        /// <summary>
        /// 0.0001 is the smallest accepted quantity, so 0 fails and 0.5 passes.
        /// </summary>
        [Range(typeof(decimal), "0.0001", "79228162514264337593543950335")]
        public decimal Quantity { get; set; }

        /// <summary>
        /// Zero passes; only negatives fail.
        /// </summary>
        [Range(typeof(decimal), "0", "79228162514264337593543950335")]
        public decimal UnitCost { get; set; }

        /// <summary>
        /// Validate covers the two Guid ids because an unset Guid is Guid.Empty, not null. Each
        /// missing id yields its own result.
        /// </summary>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (GoodsReceivedNoteId == Guid.Empty)
                yield return new ValidationResult("GoodsReceivedNoteId is required.", new[] { "GoodsReceivedNoteId" });

            if (ItemRegisterId == Guid.Empty)
                yield return new ValidationResult("ItemRegisterId is required.", new[] { "ItemRegisterId" });
        }
    }
}
