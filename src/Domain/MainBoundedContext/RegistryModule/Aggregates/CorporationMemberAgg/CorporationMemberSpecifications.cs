/*
 * Filters corporation members to one corporation and can narrow them further by text.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.CorporationMemberAgg
{
    public static class CorporationMemberSpecifications
    {
        public static Specification<CorporationMember> CorporationMemberWithCorporationId(Guid corporationId)
        {
            return new DirectSpecification<CorporationMember>(c => c.CorporationId == corporationId);
        }

        public static Specification<CorporationMember> CorporationMemberWithTextAndCustomerId(Guid corporationId, string text)
        {
            // Starting from the corporation filter keeps every text search inside that one
            // corporation.
            var specification = CorporationMemberWithCorporationId(corporationId);

            // Null or blank text leaves the corporation filter alone, so every member of that
            // corporation matches.
            if (!string.IsNullOrWhiteSpace(text))
            {
                text = text.Trim().ToLower();

                // The text is trimmed and lowered, and each field is lowered in the expression. So
                // " b12 " matches an identity card number "AB123", or any first name, last name or
                // remarks that contain "b12" in any case.
                specification &= new DirectSpecification<CorporationMember>(c => c.FirstName.ToLower().Contains(text)
                    || c.LastName.ToLower().Contains(text)
                    || c.IdentityCardNumber.ToLower().Contains(text)
                    || c.Remarks.ToLower().Contains(text));
            }

            return specification;
        }
    }
}
