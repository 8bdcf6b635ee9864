/*
 * Treats two partnership member DTOs as equal when partnership id, first and last name, identity
 * card number and relationship all match; strings compare case-sensitively.
 */
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class PartnershipMemberDTOEqualityComparer : IEqualityComparer<PartnershipMemberDTO>
    {
        public bool Equals(PartnershipMemberDTO x, PartnershipMemberDTO y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x == null || y == null)
                return false;

            return x.PartnershipId == y.PartnershipId && x.FirstName == y.FirstName && x.LastName == y.LastName
                && x.IdentityCardNumber == y.IdentityCardNumber && x.Relationship == y.Relationship;
        }

        public int GetHashCode(PartnershipMemberDTO obj)
        {
            // Uses partnership id and card number, both of which Equals checks, with a null card
            // number hashed as an empty string.
            return obj == null ? 0 : obj.PartnershipId.GetHashCode() ^ (obj.IdentityCardNumber ?? string.Empty).GetHashCode();
        }
    }
}
