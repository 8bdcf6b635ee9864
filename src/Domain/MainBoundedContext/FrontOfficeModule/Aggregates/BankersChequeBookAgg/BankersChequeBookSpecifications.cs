/*
 * Builds cheque book search predicates: a case-insensitive text match, and the same match
 * restricted to a set of branches.
 */
using System;
using System.Linq;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.BankersChequeBookAgg
{
    public static class BankersChequeBookSpecifications
    {
        public static Specification<BankersChequeBook> BankersChequeBookFullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<BankersChequeBook>();

            // Trimming and lowering the text once, then lowering both fields, makes the match
            // ignore case on Remarks and the linkage Description.
            text = text.Trim().ToLower();

            return new DirectSpecification<BankersChequeBook>(b => b.Remarks.ToLower().Contains(text) || b.BankLinkage.Description.ToLower().Contains(text));
        }

        public static Specification<BankersChequeBook> BankersChequeBookFullText(string text, Guid[] branchIds)
        {
            // The branch test goes through BankLinkage.BranchId and is ANDed on; blank text leaves
            // only this test, and an empty array lets no book match.
            return BankersChequeBookFullText(text) & new DirectSpecification<BankersChequeBook>(b => branchIds.Contains(b.BankLinkage.BranchId));
        }
    }
}
