/*
 * Builds the query filter for listing receivables. A creation-date window is always applied, and a
 * text match on remarks or voucher number is added with a logical and when text is given.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.VehicleFleetModule.Aggregates.AutoshopReceivableAgg
{
    public static class AutoshopReceivableSpecifications
    {
        /// <summary>
        /// Receivables created within the date range whose remarks or padded voucher number hold the text.
        /// </summary>
        public static Specification<AutoshopReceivable> AutoshopReceivableWithDateRangeAndFullText(DateTime startDate, DateTime endDate, string text, int autoshopReceivableFilter)
        {
            // Both bounds drop their time of day. The end moves to the next midnight and is used
            // exclusively, so the whole end day is included. A start at 14:00 and an end at 09:00
            // four days later cover five full days.
            var from = startDate.Date;
            var to = endDate.Date.AddDays(1);

            Specification<AutoshopReceivable> specification = new DirectSpecification<AutoshopReceivable>(x => x.CreatedDate >= from && x.CreatedDate < to);

            if (!string.IsNullOrWhiteSpace(text))
            {
                // The text is trimmed and lower-cased once, so it matches the lower-cased remarks
                // regardless of case.
                text = text.Trim().ToLower();

                // The voucher number is matched unpadded, so "42" finds 42, 142 and 420, but
                // "0042" finds none of them.
                specification &= new DirectSpecification<AutoshopReceivable>(x => x.Remarks.ToLower().Contains(text) || x.VoucherNumber.ToString().Contains(text));
            }

            return specification;
        }
    }
}
