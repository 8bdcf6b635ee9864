/*
 * Input for attaching a document to a morgue patient. The file name is required, and Validate
 * rejects an unset patient.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.MorgueModule
{
    public class MorguePatientDocumentBindingModel : BindingModelBase, IValidatableObject
    {
        public Guid MorguePatientId { get; set; }

        [Required(ErrorMessage = "File name is required.")]
        public string FileName { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // MorguePatientId is a non-nullable Guid, so a missing patient shows as Guid.Empty.
            if (MorguePatientId == Guid.Empty)
                yield return new ValidationResult("Patient is required.", new[] { "MorguePatientId" });
        }
    }
}
