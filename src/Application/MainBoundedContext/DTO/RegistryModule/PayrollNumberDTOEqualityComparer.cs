/*
 * Equates payroll number DTOs on customer id, payroll number type id and reference, so two null
 * type ids count as a match.
 */
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class PayrollNumberDTOEqualityComparer : IEqualityComparer<PayrollNumberDTO>
    {
        public bool Equals(PayrollNumberDTO x, PayrollNumberDTO y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x == null || y == null)
                return false;

            return x.CustomerId == y.CustomerId && x.PayrollNumberTypeId == y.PayrollNumberTypeId && x.Reference == y.Reference;
        }

        public int GetHashCode(PayrollNumberDTO obj)
        {
            // Hashes customer id and reference; the type id is left out, and records that Equals
            // accepts still share a hash.
            return obj == null ? 0 : obj.CustomerId.GetHashCode() ^ (obj.Reference ?? string.Empty).GetHashCode();
        }
    }
}
