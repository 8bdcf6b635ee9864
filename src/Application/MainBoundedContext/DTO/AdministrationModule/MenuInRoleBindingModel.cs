/*
 * Holds the input for granting a menu to a role, and checks it through IValidatableObject.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.AdministrationModule
{
    public class MenuInRoleBindingModel : BindingModelBase, IValidatableObject
    {
        public Guid RoleId { get; set; }

        public int MenuId { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // Only an empty RoleId fails, and the error is reported against the RoleId member.
            // MenuId is not checked, so 0 passes.
            if (RoleId == Guid.Empty)
                yield return new ValidationResult("Role is required.", new[] { "RoleId" });
        }
    }
}
