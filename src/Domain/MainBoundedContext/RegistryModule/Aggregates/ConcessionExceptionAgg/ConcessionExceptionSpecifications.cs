/*
 * Query filters for concession exceptions: an exact credit type match, and a case-insensitive text
 * search on the description.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.ConcessionExceptionAgg
{
    public static class ConcessionExceptionSpecifications
    {
        public static Specification<ConcessionException> ConcessionExceptionWithCreditTypeId(Guid creditTypeId)
        {
            return new DirectSpecification<ConcessionException>(c => c.CreditTypeId == creditTypeId);
        }

        public static Specification<ConcessionException> ConcessionExceptionFullText(string text)
        {
            // Null, empty or whitespace text returns a specification that matches every exception.
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<ConcessionException>();

            // The text is trimmed and lowered once here, and the description is lowered in the
            // expression, so the match ignores case: " Fee " becomes "fee" and matches "Late FEE
            // waiver".
            text = text.Trim().ToLower();

            return new DirectSpecification<ConcessionException>(c => c.Description.ToLower().Contains(text));
        }
    }
}
