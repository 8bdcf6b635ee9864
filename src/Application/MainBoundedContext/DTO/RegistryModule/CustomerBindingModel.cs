/*
 * Validates customer input in code only: the branch and membership class must be set, and the
 * customer needs either two names or a description.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class CustomerBindingModel : BindingModelBase, IValidatableObject
    {
        public Guid? BranchId { get; set; }

        public Guid? MembershipClassId { get; set; }

        public string IndividualFirstName { get; set; }

        public string IndividualLastName { get; set; }

        public string NonIndividualDescription { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // The id is nullable, so both a missing value and Guid.Empty are refused.
            if (BranchId == null || BranchId == Guid.Empty)
                yield return new ValidationResult("Branch is required.", new[] { "BranchId" });

            if (MembershipClassId == null || MembershipClassId == Guid.Empty)
                yield return new ValidationResult("Membership class is required.", new[] { "MembershipClassId" });

            // Whitespace counts as blank. For example, first name "A" with a blank last name and
            // blank description gives the error, while description "Club" alone passes. The error
            // is always attached to IndividualFirstName.
            if (string.IsNullOrWhiteSpace(NonIndividualDescription) && (string.IsNullOrWhiteSpace(IndividualFirstName) || string.IsNullOrWhiteSpace(IndividualLastName)))
                yield return new ValidationResult("First and last name, or a description, are required.", new[] { "IndividualFirstName" });
        }
    }
}
