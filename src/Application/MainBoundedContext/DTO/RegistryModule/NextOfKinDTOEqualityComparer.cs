/*
 * Equates next-of-kin DTOs on customer id, first and last name, identity card number and
 * relationship, ignoring every other field such as address or nominated percentage.
 */
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class NextOfKinDTOEqualityComparer : IEqualityComparer<NextOfKinDTO>
    {
        public bool Equals(NextOfKinDTO x, NextOfKinDTO y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x == null || y == null)
                return false;

            return x.CustomerId == y.CustomerId && x.FirstName == y.FirstName && x.LastName == y.LastName
                && x.IdentityCardNumber == y.IdentityCardNumber && x.Relationship == y.Relationship;
        }

        public int GetHashCode(NextOfKinDTO obj)
        {
            // Built from customer id and card number only, with a null card number hashed as
            // empty, so equal records get equal hashes.
            return obj == null ? 0 : obj.CustomerId.GetHashCode() ^ (obj.IdentityCardNumber ?? string.Empty).GetHashCode();
        }
    }
}
