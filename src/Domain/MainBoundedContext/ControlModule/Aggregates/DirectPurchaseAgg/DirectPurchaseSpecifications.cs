/*
 * Builds the one filter for direct purchases: an exact record status and an inclusive creation
 * date window, optionally joined with text found in Remarks or CreatedBy.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.DirectPurchaseAgg
{
    public static class DirectPurchaseSpecifications
    {
        public static Specification<DirectPurchase> DirectPurchaseByRecordStatusWithDateRange(int recordStatus, string text, DateTime startDate, DateTime endDate)
        {
            // recordStatus is an int compared to a byte, so a value above 255 matches nothing.
            Specification<DirectPurchase> specification = new DirectSpecification<DirectPurchase>(c => c.RecordStatus == recordStatus && c.CreatedDate >= startDate && c.CreatedDate <= endDate);

            if (!string.IsNullOrWhiteSpace(text))
                specification &= new DirectSpecification<DirectPurchase>(c => c.Remarks.Contains(text) || c.CreatedBy.Contains(text));

            return specification;
        }
    }
}
