using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.DirectDebitRequestAgg
{
    public static class DirectDebitRequestSpecifications
    {
        public static Specification<DirectDebitRequest> DefaultSpec()
        {
            return new TrueSpecification<DirectDebitRequest>();
        }

        /// <summary>
        /// Requests of the status created within the dates; the text is looked for in the reference number (filter 1),
        /// the debit and credit accounts (filter 2), the policy number (filter 3), or in any of these and the narrative.
        /// </summary>
        public static Specification<DirectDebitRequest> DirectDebitRequestesWithStatusDateAndFilter(byte status, DateTime startDate, DateTime endDate, string text, int directDebitRequestFilter)
        {
            Specification<DirectDebitRequest> specification = new DirectSpecification<DirectDebitRequest>(r => r.Status == status && r.CreatedDate >= startDate && r.CreatedDate <= endDate);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            text = text.Trim().ToLower();

            switch (directDebitRequestFilter)
            {
                case 1:
                    return specification & new DirectSpecification<DirectDebitRequest>(r => r.RefNumber.ToLower().Contains(text));
                case 2:
                    return specification & new DirectSpecification<DirectDebitRequest>(r => r.DRAccount.ToLower().Contains(text) || r.CRAccount.ToLower().Contains(text));
                case 3:
                    return specification & new DirectSpecification<DirectDebitRequest>(r => r.PolicyNo.ToLower().Contains(text));
                default:
                    return specification & new DirectSpecification<DirectDebitRequest>(r => r.RefNumber.ToLower().Contains(text) || r.DRAccount.ToLower().Contains(text) || r.CRAccount.ToLower().Contains(text)
                        || r.PolicyNo.ToLower().Contains(text) || r.Narrative.ToLower().Contains(text));
            }
        }
    }
}
