/*
 * Input model linking a customer to a loan product exemption.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class LoanProductExemptionEntryBindingModel : BindingModelBase, IValidatableObject
    {
        public Guid LoanProductExemptionId { get; set; }

        public Guid CustomerId { get; set; }

        /// <summary>
        /// Both checks run independently, so a model with neither id set yields two results, one
        /// per member; Guid.Empty stands for a value that was never bound.
        /// </summary>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (LoanProductExemptionId == Guid.Empty)
                yield return new ValidationResult("Exemption is required.", new[] { "LoanProductExemptionId" });

            if (CustomerId == Guid.Empty)
                yield return new ValidationResult("Customer is required.", new[] { "CustomerId" });
        }
    }
}
