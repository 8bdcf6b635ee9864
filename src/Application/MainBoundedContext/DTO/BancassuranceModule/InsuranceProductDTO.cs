/*
 * Carries an insurance product whose Description, insurance type and G/L account are all required.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.BancassuranceModule
{
    public class InsuranceProductDTO : BindingModelBase, IValidatableObject
    {
        public Guid Id { get; set; }

        public Guid InsuranceTypeId { get; set; }

        public Guid ChartOfAccountId { get; set; }

        [Required(ErrorMessage = "Description is required.")]
        public string Description { get; set; }

        public bool IsLocked { get; set; }

        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Validator checks Description's Required attribute first and calls Validate only when
        /// that passes. A product with a blank Description and empty ids therefore reports just the
        /// Description error. Once Description is set, the same product reports both id errors.
        /// </summary>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (InsuranceTypeId == Guid.Empty)
                yield return new ValidationResult("Insurance type is required.", new[] { nameof(InsuranceTypeId) });

            if (ChartOfAccountId == Guid.Empty)
                yield return new ValidationResult("G/L account is required.", new[] { nameof(ChartOfAccountId) });
        }
    }
}
