/*
 * Builds a predicate over the leaves of one cheque book, optionally narrowed by a case-insensitive
 * text search.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.BankersChequeLeafAgg
{
    public static class BankersChequeLeafSpecifications
    {
        public static Specification<BankersChequeLeaf> BankersChequeLeafWithBankersChequeBookId(Guid bankersChequeBookId, string text)
        {
            Specification<BankersChequeLeaf> specification = new DirectSpecification<BankersChequeLeaf>(l => l.BankersChequeBookId == bankersChequeBookId);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            text = text.Trim().ToLower();

            // The leaf number is searched unpadded, so text 42 matches leaves 42, 142 and 420,
            // while 000042 matches none, though PaddedLeafNumber shows that form.
            return specification & new DirectSpecification<BankersChequeLeaf>(l => l.Payee.ToLower().Contains(text) || l.Reference.ToLower().Contains(text)
                || l.LeafNumber.ToString().Contains(text));
        }
    }
}
