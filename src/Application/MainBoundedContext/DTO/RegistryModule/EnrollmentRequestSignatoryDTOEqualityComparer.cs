/*
 * Equates enrollment signatory DTOs on request id, first and last name, identity card number and
 * relationship; two null references compare equal, and a single null does not.
 */
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class EnrollmentRequestSignatoryDTOEqualityComparer : IEqualityComparer<EnrollmentRequestSignatoryDTO>
    {
        public bool Equals(EnrollmentRequestSignatoryDTO x, EnrollmentRequestSignatoryDTO y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x == null || y == null)
                return false;

            return x.EnrollmentRequestId == y.EnrollmentRequestId && x.FirstName == y.FirstName && x.LastName == y.LastName
                && x.IdentityCardNumber == y.IdentityCardNumber && x.Relationship == y.Relationship;
        }

        public int GetHashCode(EnrollmentRequestSignatoryDTO obj)
        {
            // XORs the request id hash with the card number hash, treating a null card number as
            // empty, so any two records that Equals accepts yield the same hash.
            return obj == null ? 0 : obj.EnrollmentRequestId.GetHashCode() ^ (obj.IdentityCardNumber ?? string.Empty).GetHashCode();
        }
    }
}
