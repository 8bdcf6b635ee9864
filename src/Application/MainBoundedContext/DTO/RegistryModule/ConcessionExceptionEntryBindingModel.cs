/*
 * Validates a request to link a customer to a concession exception, rejecting either Guid if it
 * was left unset.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class ConcessionExceptionEntryBindingModel : BindingModelBase, IValidatableObject
    {
        public Guid ConcessionExceptionId { get; set; }

        public Guid CustomerId { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // The two checks run independently, so with both ids empty two results come back, the
            // exemption one first.
            if (ConcessionExceptionId == Guid.Empty)
                yield return new ValidationResult("Exemption is required.", new[] { "ConcessionExceptionId" });

            if (CustomerId == Guid.Empty)
                yield return new ValidationResult("Customer is required.", new[] { "CustomerId" });
        }
    }
}
