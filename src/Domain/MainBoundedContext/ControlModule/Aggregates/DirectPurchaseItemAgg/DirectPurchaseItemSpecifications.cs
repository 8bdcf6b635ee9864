/*
 * Builds filters for the lines of one direct purchase: by purchase id alone, or by purchase id
 * optionally joined with a text match across the item register description and code and the line's
 * manufacturer, model, serial number and remarks.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.DirectPurchaseItemAgg
{
    public static class DirectPurchaseItemSpecifications
    {
        public static Specification<DirectPurchaseItem> DirectPurchaseId(Guid directPurchaseId)
        {
            return new DirectSpecification<DirectPurchaseItem>(c => c.DirectPurchaseId == directPurchaseId);
        }

        public static Specification<DirectPurchaseItem> DirectPurchaseIdWithText(Guid directPurchaseId, string text)
        {
            Specification<DirectPurchaseItem> specification = new DirectSpecification<DirectPurchaseItem>(c => c.DirectPurchaseId == directPurchaseId);

            // Null or whitespace text returns the purchase-id filter alone, the same as
            // DirectPurchaseId.
            if (!string.IsNullOrWhiteSpace(text))
                specification &= new DirectSpecification<DirectPurchaseItem>(c => c.ItemRegister.Description.Contains(text) || c.ItemRegister.Code.Contains(text) || c.Manufacturer.Contains(text) || c.Model.Contains(text) || c.SerialNumber.Contains(text) || c.Remarks.Contains(text));

            return specification;
        }
    }
}
