/*
 * Specifications for selecting refund types: all of them, those whose Code is among given values,
 * or those whose description contains given text.
 */
using System.Linq;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.RefundTypeAgg
{
    public static class RefundTypeSpecifications
    {
        public static Specification<RefundType> DefaultSpec()
        {
            return new TrueSpecification<RefundType>();
        }

        public static Specification<RefundType> RefundTypeWithCode(params int[] codes)
        {
            // If no codes are passed, the array is empty and no refund type matches.
            return new DirectSpecification<RefundType>(c => codes.Contains(c.Code));
        }

        public static Specification<RefundType> RefundTypeFullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            return new DirectSpecification<RefundType>(c => c.Description.Contains(text));
        }
    }
}
