/*
 * Supplies PurchaseRequisitionItem specifications scoped to one requisition, optionally filtered
 * by text.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.PurchaseRequisitionItemAgg
{
    public static class PurchaseRequisitionItemSpecifications
    {
        public static Specification<PurchaseRequisitionItem> PurchaseRequisitionItemWithPurchaseRequisitionId(Guid purchaseRequisitionId)
        {
            // Returns the lines of one requisition with no text test.
            return new DirectSpecification<PurchaseRequisitionItem>(c => c.PurchaseRequisitionId == purchaseRequisitionId);
        }

        public static Specification<PurchaseRequisitionItem> PurchaseRequisitionItemByPurchaseRequisitionIdWithText(Guid purchaseRequisitionId, string text)
        {
            Specification<PurchaseRequisitionItem> specification = new DirectSpecification<PurchaseRequisitionItem>(c => c.PurchaseRequisitionId == purchaseRequisitionId);

            // When text has non-whitespace characters, a line stays only if its Description or
            // Reason contains it; otherwise only the PurchaseRequisitionId filter applies.
            if (!string.IsNullOrWhiteSpace(text))
                specification &= new DirectSpecification<PurchaseRequisitionItem>(c => c.Description.Contains(text) || c.Reason.Contains(text));

            return specification;
        }
    }
}
