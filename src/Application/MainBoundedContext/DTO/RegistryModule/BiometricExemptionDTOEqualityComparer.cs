/*
 * Treats two biometric exemption DTOs as equal when both name the same customer and transaction
 * code, whatever their Id or audit fields.
 */
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class BiometricExemptionDTOEqualityComparer : IEqualityComparer<BiometricExemptionDTO>
    {
        public bool Equals(BiometricExemptionDTO x, BiometricExemptionDTO y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x == null || y == null)
                return false;

            return x.CustomerId == y.CustomerId && x.TransactionCode == y.TransactionCode;
        }

        public int GetHashCode(BiometricExemptionDTO obj)
        {
            // XORs only the two fields that Equals compares, so equal records always hash alike; a
            // null record hashes to 0.
            return obj == null ? 0 : obj.CustomerId.GetHashCode() ^ obj.TransactionCode;
        }
    }
}
