/*
 * Treats two corporation member DTOs as equal when corporation, first name, last name, ID card
 * number and relationship all match.
 */
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class CorporationMemberDTOEqualityComparer : IEqualityComparer<CorporationMemberDTO>
    {
        public bool Equals(CorporationMemberDTO x, CorporationMemberDTO y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x == null || y == null)
                return false;

            return x.CorporationId == y.CorporationId && x.FirstName == y.FirstName && x.LastName == y.LastName
                && x.IdentityCardNumber == y.IdentityCardNumber && x.Relationship == y.Relationship;
        }

        public int GetHashCode(CorporationMemberDTO obj)
        {
            // Hashes only corporation and ID card number, a subset of what Equals compares, so
            // equal members hash alike; a null number hashes as an empty string.
            return obj == null ? 0 : obj.CorporationId.GetHashCode() ^ (obj.IdentityCardNumber ?? string.Empty).GetHashCode();
        }
    }
}
