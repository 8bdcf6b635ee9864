/*
 * Carries the input for creating or updating an asset and checks it in two layers: range and
 * required attributes on the properties, then Validate for the id and cross-field rules an
 * attribute cannot express. Each result from Validate names the property it concerns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class AssetBindingModel : BindingModelBase, IValidatableObject
    {
        public Guid ItemRegisterId { get; set; }

        public Guid BranchId { get; set; }

        [Required]
        public string TagNumber { get; set; }

        /// <summary>
        /// The upper bound is decimal.MaxValue, so these ranges in effect only reject negative
        /// values; zero passes.
        /// </summary>
        [Range(typeof(decimal), "0", "79228162514264337593543950335")]
        public decimal PurchasePrice { get; set; }

        [Range(typeof(decimal), "0", "79228162514264337593543950335")]
        public decimal OpeningBookValue { get; set; }

        [Range(typeof(decimal), "0", "79228162514264337593543950335")]
        public decimal ResidualValue { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // Guid is a value type that defaults to Guid.Empty, so an unset id is caught here
            // rather than by [Required].
            if (ItemRegisterId == Guid.Empty)
                yield return new ValidationResult("ItemRegisterId is required.", new[] { "ItemRegisterId" });

            if (BranchId == Guid.Empty)
                yield return new ValidationResult("BranchId is required.", new[] { "BranchId" });

            // E.g. ResidualValue 500 with OpeningBookValue 400 fails, while equal values pass.
            if (ResidualValue > OpeningBookValue)
                yield return new ValidationResult("ResidualValue cannot exceed OpeningBookValue.", new[] { "ResidualValue" });
        }
    }
}
