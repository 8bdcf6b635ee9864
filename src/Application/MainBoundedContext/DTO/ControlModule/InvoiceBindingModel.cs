/*
 * Carries a supplier invoice to save. Attributes require a non-blank invoice number and a positive
 * total, and Validate adds the id and date checks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class InvoiceBindingModel : BindingModelBase, IValidatableObject
    {
        public Guid SupplierId { get; set; }

        public Guid BranchId { get; set; }

        [Required]
        public string InvoiceNumber { get; set; }

        /// <summary>
        /// The 0.0001 floor rejects zero-value invoices as well as negative ones.
        /// </summary>
        [Range(typeof(decimal), "0.0001", "79228162514264337593543950335")]
        public decimal TotalValue { get; set; }

        public DateTime InvoiceDate { get; set; }

        public DateTime DueDate { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (SupplierId == Guid.Empty)
                yield return new ValidationResult("SupplierId is required.", new[] { "SupplierId" });

            if (BranchId == Guid.Empty)
                yield return new ValidationResult("BranchId is required.", new[] { "BranchId" });

            // Compares full DateTime values, so a due date equal to the invoice date passes, but
            // an earlier time on the same day fails.
            if (DueDate < InvoiceDate)
                yield return new ValidationResult("DueDate cannot be before InvoiceDate.", new[] { "DueDate" });
        }
    }
}
