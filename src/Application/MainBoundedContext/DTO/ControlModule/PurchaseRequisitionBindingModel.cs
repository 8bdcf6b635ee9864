/*
 * Carries a purchase requisition to create and requires both DepartmentId and BranchId to be set.
 * Because a Guid cannot be null, Validate compares each with Guid.Empty and yields a result naming
 * the field for each one missing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class PurchaseRequisitionBindingModel : BindingModelBase, IValidatableObject
    {
        public Guid DepartmentId { get; set; }

        public Guid BranchId { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (DepartmentId == Guid.Empty)
                yield return new ValidationResult("DepartmentId is required.", new[] { "DepartmentId" });

            if (BranchId == Guid.Empty)
                yield return new ValidationResult("BranchId is required.", new[] { "BranchId" });
        }
    }
}
