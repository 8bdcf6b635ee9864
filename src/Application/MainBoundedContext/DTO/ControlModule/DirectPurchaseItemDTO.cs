/*
 * Holds one line of a direct purchase. It carries the parent purchase's id, branch and reference
 * number alongside the item, quantity, cost and identifying details. Attribute checks bound the
 * numbers, and Validate requires both the parent purchase id and the item register id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class DirectPurchaseItemDTO : BindingModelBase, IValidatableObject
    {
        public Guid Id { get; set; }

        public Guid DirectPurchaseId { get; set; }

        public Guid DirectPurchaseBranchId { get; set; }

        public int DirectPurchaseReferenceNumber { get; set; }

        public Guid ItemRegisterId { get; set; }

        public string ItemRegisterDescription { get; set; }

        public Guid? LocationId { get; set; }

        /// <summary>
        /// The lower bound of 0.0001 makes zero and negative quantities invalid; the upper bound is
        /// decimal.MaxValue.
        /// </summary>
        [Range(typeof(decimal), "0.0001", "79228162514264337593543950335")]
        public decimal Quantity { get; set; }

        /// <summary>
        /// Zero passes here, so a line can carry no cost; only negatives fail.
        /// </summary>
        [Range(typeof(decimal), "0", "79228162514264337593543950335")]
        public decimal UnitCost { get; set; }

        public string Manufacturer { get; set; }

        public string Model { get; set; }

        public string SerialNumber { get; set; }

        public string Remarks { get; set; }

        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Uses the same six-character zero padding as the parent's PaddedReferenceNumber, applied
        /// to the copied reference number.
        /// </summary>
        public string PaddedDirectPurchaseReferenceNumber
        {
            get { return DirectPurchaseReferenceNumber.ToString().PadLeft(6, '0'); }
        }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // The checks run independently, so a line missing both ids yields two results.
            if (DirectPurchaseId == Guid.Empty)
                yield return new ValidationResult("DirectPurchaseId is required.", new[] { "DirectPurchaseId" });

            if (ItemRegisterId == Guid.Empty)
                yield return new ValidationResult("ItemRegisterId is required.", new[] { "ItemRegisterId" });
        }
    }
}
