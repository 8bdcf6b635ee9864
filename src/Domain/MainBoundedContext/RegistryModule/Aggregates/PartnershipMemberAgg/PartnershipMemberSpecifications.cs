/*
 * Filters partnership members by partnership, optionally narrowed by a case-insensitive search
 * over names, identity card number and remarks.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.PartnershipMemberAgg
{
    public static class PartnershipMemberSpecifications
    {
        public static Specification<PartnershipMember> PartnershipMemberWithPartnershipId(Guid partnershipId)
        {
            return new DirectSpecification<PartnershipMember>(c => c.PartnershipId == partnershipId);
        }

        public static Specification<PartnershipMember> PartnershipMemberWithTextAndCustomerId(Guid partnershipId, string text)
        {
            // The partnership filter is the base that the text condition narrows, so results never
            // include members of other partnerships.
            var specification = PartnershipMemberWithPartnershipId(partnershipId);

            if (!string.IsNullOrWhiteSpace(text))
            {
                // For example, " Sec " becomes "sec" and matches remarks of "Secretary".
                text = text.Trim().ToLower();

                specification &= new DirectSpecification<PartnershipMember>(c => c.FirstName.ToLower().Contains(text)
                    || c.LastName.ToLower().Contains(text)
                    || c.IdentityCardNumber.ToLower().Contains(text)
                    || c.Remarks.ToLower().Contains(text));
            }

            return specification;
        }
    }
}
