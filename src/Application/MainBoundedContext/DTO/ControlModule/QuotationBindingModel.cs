/*
 * Input model for a quotation: DocumentNumber is required by attribute, and Validate adds the
 * checks attributes cannot make, namely that both ids are set and that the expiry does not fall
 * before the quotation date.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class QuotationBindingModel : BindingModelBase, IValidatableObject
    {
        public Guid BranchId { get; set; }

        public Guid SupplierId { get; set; }

        [Required]
        public string DocumentNumber { get; set; }

        public DateTime QuotationDate { get; set; }

        public DateTime ExpiryDate { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (BranchId == Guid.Empty)
                yield return new ValidationResult("BranchId is required.", new[] { "BranchId" });

            if (SupplierId == Guid.Empty)
                yield return new ValidationResult("SupplierId is required.", new[] { "SupplierId" });

            // Equal dates pass, so a quotation may expire on its own date; two unset dates are
            // both DateTime.MinValue and also pass.
            if (ExpiryDate < QuotationDate)
                yield return new ValidationResult("ExpiryDate cannot be before QuotationDate.", new[] { "ExpiryDate" });
        }
    }
}
