/*
 * Validates input for a concession exception: the Description by attribute and the credit type in
 * code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class ConcessionExceptionBindingModel : BindingModelBase, IValidatableObject
    {
        public Guid CreditTypeId { get; set; }

        [Required(ErrorMessage = "Description is required.")]
        public string Description { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // CreditTypeId is a non-nullable Guid, so an unset value is Guid.Empty, which
            // [Required] would not reject; this check covers that case.
            if (CreditTypeId == Guid.Empty)
                yield return new ValidationResult("Credit type is required.", new[] { "CreditTypeId" });
        }
    }
}
