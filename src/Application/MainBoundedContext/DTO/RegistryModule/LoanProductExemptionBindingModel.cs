/*
 * Input model for creating a loan product exemption, validated by data annotations and by
 * IValidatableObject.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class LoanProductExemptionBindingModel : BindingModelBase, IValidatableObject
    {
        public Guid LoanProductId { get; set; }

        [Required(ErrorMessage = "Description is required.")]
        public string Description { get; set; }

        /// <summary>
        /// Required covers only Description. A Guid can never be null, so an unset LoanProductId,
        /// which defaults to Guid.Empty, is caught here instead and reported under that member
        /// name.
        /// </summary>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (LoanProductId == Guid.Empty)
                yield return new ValidationResult("Loan product is required.", new[] { "LoanProductId" });
        }
    }
}
