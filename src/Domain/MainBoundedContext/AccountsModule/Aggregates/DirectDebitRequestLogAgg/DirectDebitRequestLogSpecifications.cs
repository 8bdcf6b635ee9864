/*
 * Builds query specifications for direct debit request logs. DefaultSpec applies no condition. The
 * filtered method starts from an inclusive CreatedDate range; when search text is given, it
 * narrows that range through & with a case-insensitive containment test on the fields chosen by
 * the filter code.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.DirectDebitRequestLogAgg
{
    public static class DirectDebitRequestLogSpecifications
    {
        public static Specification<DirectDebitRequestLog> DefaultSpec()
        {
            return new TrueSpecification<DirectDebitRequestLog>();
        }

        /// <summary>
        /// Logs created within the dates; the text is looked for in the reference (filter 1), the payer's name (filter 2),
        /// the payer's account number (filter 3), or in any of these, the loan reference and the policies.
        /// </summary>
        public static Specification<DirectDebitRequestLog> DirectDebitRequestLogesWithStatusDateAndFilter(DateTime startDate, DateTime endDate, string text, int directDebitRequestLogFilter)
        {
            // Both bounds are inclusive; an endDate at midnight leaves out logs created later that
            // day.
            Specification<DirectDebitRequestLog> specification = new DirectSpecification<DirectDebitRequestLog>(l => l.CreatedDate >= startDate && l.CreatedDate <= endDate);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            // Trimming and lower-casing once here pairs with lower-casing each field inside the
            // test, so "  SMITH " becomes "smith" and matches a PayerName of "J Smith" under
            // filter 2.
            text = text.Trim().ToLower();

            switch (directDebitRequestLogFilter)
            {
                case 1:
                    return specification & new DirectSpecification<DirectDebitRequestLog>(l => l.Reference.ToLower().Contains(text));
                case 2:
                    return specification & new DirectSpecification<DirectDebitRequestLog>(l => l.PayerName.ToLower().Contains(text));
                case 3:
                    return specification & new DirectSpecification<DirectDebitRequestLog>(l => l.PayerAccountNo.ToLower().Contains(text));
                // Reached by 0, 4, -1 or any other value outside 1 to 3.
                default:
                    return specification & new DirectSpecification<DirectDebitRequestLog>(l => l.Reference.ToLower().Contains(text) || l.PayerName.ToLower().Contains(text) || l.PayerAccountNo.ToLower().Contains(text)
                        || l.LoanRef.ToLower().Contains(text) || l.Policy1.ToLower().Contains(text) || l.Policy2.ToLower().Contains(text));
            }
        }
    }
}
