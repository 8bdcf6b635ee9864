/*
 * Input for recording a sample taken from a morgue patient. A description is required, and
 * Validate demands both a patient and a technician.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.MorgueModule
{
    public class MorguePatientSampleBindingModel : BindingModelBase, IValidatableObject
    {
        public Guid MorguePatientId { get; set; }

        public Guid MorgueTechnicianId { get; set; }

        [Required(ErrorMessage = "Description is required.")]
        public string Description { get; set; }

        /// <summary>
        /// Both ids are non-nullable Guids, so unset means Guid.Empty. The checks run
        /// independently, so a model missing both yields two results, one per property.
        /// </summary>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (MorguePatientId == Guid.Empty)
                yield return new ValidationResult("Patient is required.", new[] { "MorguePatientId" });

            if (MorgueTechnicianId == Guid.Empty)
                yield return new ValidationResult("Technician is required.", new[] { "MorgueTechnicianId" });
        }
    }
}
