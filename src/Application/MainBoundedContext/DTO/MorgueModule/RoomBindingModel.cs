/*
 * Input for a room. The description is required, and Validate insists on a funeral home and a G/L
 * account.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.MorgueModule
{
    public class RoomBindingModel : BindingModelBase, IValidatableObject
    {
        public Guid FuneralHomeId { get; set; }

        public Guid ChartOfAccountId { get; set; }

        [Required(ErrorMessage = "Description is required.")]
        public string Description { get; set; }

        /// <summary>
        /// Both ids are non-nullable Guids, so unset means Guid.Empty. A model missing both yields
        /// two results, one per property.
        /// </summary>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (FuneralHomeId == Guid.Empty)
                yield return new ValidationResult("Funeral home is required.", new[] { "FuneralHomeId" });

            if (ChartOfAccountId == Guid.Empty)
                yield return new ValidationResult("G/L account is required.", new[] { "ChartOfAccountId" });
        }
    }
}
