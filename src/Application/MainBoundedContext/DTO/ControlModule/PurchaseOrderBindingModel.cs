/*
 * Carries a purchase order to create. Validate rejects an unset SupplierId or BranchId, which as
 * non-nullable Guids default to Guid.Empty, and yields one result per missing id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class PurchaseOrderBindingModel : BindingModelBase, IValidatableObject
    {
        public Guid SupplierId { get; set; }

        public Guid BranchId { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (SupplierId == Guid.Empty)
                yield return new ValidationResult("SupplierId is required.", new[] { "SupplierId" });

            if (BranchId == Guid.Empty)
                yield return new ValidationResult("BranchId is required.", new[] { "BranchId" });
        }
    }
}
