/*
 * Builds query specifications over cheque truncation requests: one that matches every request, and
 * a search by status and creation-date range that, when text is given, adds a case-insensitive
 * substring match on fields chosen by a numeric filter. The parts are joined with &, so every
 * added condition must also hold.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.ChequeTruncationRequestAgg
{
    public static class ChequeTruncationRequestSpecifications
    {
        public static Specification<ChequeTruncationRequest> DefaultSpec()
        {
            return new TrueSpecification<ChequeTruncationRequest>();
        }

        /// <summary>
        /// Requests of the status created within the dates; the text is looked for in the reference number (filter 1),
        /// the cheque number or MICR (filter 2), the debit and credit accounts (filter 3), or in any of these and the narrative.
        /// </summary>
        public static Specification<ChequeTruncationRequest> ChequeTruncationRequestesWithStatusDateAndFilter(int status, DateTime startDate, DateTime endDate, string text, int chequeTruncationRequestFilter)
        {
            // Both date bounds are inclusive, so an endDate at midnight leaves out later times on
            // that day.
            Specification<ChequeTruncationRequest> specification = new DirectSpecification<ChequeTruncationRequest>(r => r.Status == status && r.CreatedDate >= startDate && r.CreatedDate <= endDate);

            // Blank or whitespace text returns the status and date match alone, and the filter
            // value is then ignored.
            if (string.IsNullOrWhiteSpace(text))
                return specification;

            // Both the text and each field are lowercased, so " MICR01 " becomes "micr01" and
            // still matches a field holding "MICR01".
            text = text.Trim().ToLower();

            switch (chequeTruncationRequestFilter)
            {
                case 1:
                    return specification & new DirectSpecification<ChequeTruncationRequest>(r => r.RefNumber.ToLower().Contains(text));
                case 2:
                    return specification & new DirectSpecification<ChequeTruncationRequest>(r => r.ChequeNumber.ToLower().Contains(text) || r.MICR.ToLower().Contains(text));
                case 3:
                    return specification & new DirectSpecification<ChequeTruncationRequest>(r => r.DRAccount.ToLower().Contains(text) || r.CRAccount.ToLower().Contains(text));
                // Any filter other than 1, 2 or 3, including 0, searches all six fields.
                default:
                    return specification & new DirectSpecification<ChequeTruncationRequest>(r => r.RefNumber.ToLower().Contains(text) || r.ChequeNumber.ToLower().Contains(text) || r.MICR.ToLower().Contains(text)
                        || r.DRAccount.ToLower().Contains(text) || r.CRAccount.ToLower().Contains(text) || r.Narrative.ToLower().Contains(text));
            }
        }
    }
}
