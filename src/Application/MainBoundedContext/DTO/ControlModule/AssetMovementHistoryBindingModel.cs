/*
 * Carries the asset whose movement history is wanted and rejects it when AssetId is unset. A Guid
 * defaults to Guid.Empty rather than null, so [Required] could not catch this.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class AssetMovementHistoryBindingModel : BindingModelBase, IValidatableObject
    {
        public Guid AssetId { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (AssetId == Guid.Empty)
                yield return new ValidationResult("AssetId is required.", new[] { "AssetId" });
        }
    }
}
