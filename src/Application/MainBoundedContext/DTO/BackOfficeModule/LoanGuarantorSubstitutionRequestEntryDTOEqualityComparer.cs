/*
 * Compares substitution entries by guarantor id and substitute customer id only, so Distinct or a
 * HashSet keeps one entry per pair even if Id or Reference differ.
 */
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class LoanGuarantorSubstitutionRequestEntryDTOEqualityComparer : IEqualityComparer<LoanGuarantorSubstitutionRequestEntryDTO>
    {
        public bool Equals(LoanGuarantorSubstitutionRequestEntryDTO x, LoanGuarantorSubstitutionRequestEntryDTO y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x == null || y == null)
                return false;

            return x.LoanGuarantorId == y.LoanGuarantorId && x.SubstituteCustomerId == y.SubstituteCustomerId;
        }

        public int GetHashCode(LoanGuarantorSubstitutionRequestEntryDTO obj)
        {
            // XOR of the two Guid hashes, so equal entries give equal hashes; null gives 0,
            // matching Equals treating two nulls as equal.
            return obj == null ? 0 : obj.LoanGuarantorId.GetHashCode() ^ obj.SubstituteCustomerId.GetHashCode();
        }
    }
}
