/*
 * Supplies PurchaseOrderItem specifications, each scoped to one PurchaseOrderId: its lines, its
 * lines with a given Status, or its lines whose ItemRegister Description or Code contains a text.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.PurchaseOrderItemAgg
{
    public static class PurchaseOrderItemSpecifications
    {
        public static Specification<PurchaseOrderItem> DefaultSpec()
        {
            return new TrueSpecification<PurchaseOrderItem>();
        }

        public static Specification<PurchaseOrderItem> PurchaseOrderItemWithPurchaseOrderId(Guid purchaseOrderId)
        {
            return new DirectSpecification<PurchaseOrderItem>(c => c.PurchaseOrderId == purchaseOrderId);
        }

        public static Specification<PurchaseOrderItem> PurchaseOrderItemByPurchaseOrderIdAndStatus(Guid purchaseOrderId, int status)
        {
            // Status is a byte on the entity and an int here, so a status argument above 255, such
            // as 300, can never match.
            return new DirectSpecification<PurchaseOrderItem>(c => c.PurchaseOrderId == purchaseOrderId && c.Status == status);
        }

        public static Specification<PurchaseOrderItem> PurchaseOrderItemByPurchaseOrderIdWithText(Guid purchaseOrderId, string text)
        {
            Specification<PurchaseOrderItem> specification = new DirectSpecification<PurchaseOrderItem>(c => c.PurchaseOrderId == purchaseOrderId);

            // Null or whitespace text leaves the plain PurchaseOrderId filter.
            if (!string.IsNullOrWhiteSpace(text))
                specification &= new DirectSpecification<PurchaseOrderItem>(c => c.ItemRegister.Description.Contains(text) || c.ItemRegister.Code.Contains(text));

            return specification;
        }
    }
}
