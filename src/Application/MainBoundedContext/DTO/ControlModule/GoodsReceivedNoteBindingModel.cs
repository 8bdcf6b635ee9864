/*
 * Carries the input for a goods received note. [Required] demands a non-blank DocumentNumber, and
 * Validate rejects an unset SupplierId or BranchId, giving one result per missing id. Both ids are
 * Guids that default to Guid.Empty rather than null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class GoodsReceivedNoteBindingModel : BindingModelBase, IValidatableObject
    {
        public Guid SupplierId { get; set; }

        public Guid BranchId { get; set; }

        [Required]
        public string DocumentNumber { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (SupplierId == Guid.Empty)
                yield return new ValidationResult("SupplierId is required.", new[] { "SupplierId" });

            if (BranchId == Guid.Empty)
                yield return new ValidationResult("BranchId is required.", new[] { "BranchId" });
        }
    }
}
