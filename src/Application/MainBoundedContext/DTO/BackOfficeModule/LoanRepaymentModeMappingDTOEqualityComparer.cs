/*
 * Treats two mappings as equal when the mode, employer and loan product ids all match, so Id and
 * the description do not count.
 */
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class LoanRepaymentModeMappingDTOEqualityComparer : IEqualityComparer<LoanRepaymentModeMappingDTO>
    {
        public bool Equals(LoanRepaymentModeMappingDTO x, LoanRepaymentModeMappingDTO y)
        {
            // The same instance, or two nulls, counts as equal before any field is read.
            if (ReferenceEquals(x, y))
                return true;

            if (x == null || y == null)
                return false;

            return x.LoanRepaymentModeId == y.LoanRepaymentModeId && x.EmployerId == y.EmployerId && x.LoanProductId == y.LoanProductId;
        }

        public int GetHashCode(LoanRepaymentModeMappingDTO obj)
        {
            // XOR of the three Guid hashes gives equal mappings equal hashes, and a null mapping
            // hashes to 0.
            return obj == null ? 0 : obj.LoanRepaymentModeId.GetHashCode() ^ obj.EmployerId.GetHashCode() ^ obj.LoanProductId.GetHashCode();
        }
    }
}
