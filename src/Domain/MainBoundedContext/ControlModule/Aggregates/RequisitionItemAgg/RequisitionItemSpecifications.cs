/*
 * Builds predicates selecting the lines of one requisition, optionally narrowed by a search over
 * the linked item register entry.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.RequisitionItemAgg
{
    public static class RequisitionItemSpecifications
    {
        public static Specification<RequisitionItem> RequisitionItemWithRequisitionId(Guid requisitionId)
        {
            return new DirectSpecification<RequisitionItem>(c => c.RequisitionId == requisitionId);
        }

        public static Specification<RequisitionItem> RequisitionItemByRequisitionIdWithText(Guid requisitionId, string text)
        {
            Specification<RequisitionItem> specification = new DirectSpecification<RequisitionItem>(c => c.RequisitionId == requisitionId);

            // Blank or whitespace text leaves only the requisition condition; otherwise the line's
            // ItemRegister must contain the text in its Description or Code, reached through the
            // navigation property.
            if (!string.IsNullOrWhiteSpace(text))
                specification &= new DirectSpecification<RequisitionItem>(c => c.ItemRegister.Description.Contains(text) || c.ItemRegister.Code.Contains(text));

            return specification;
        }
    }
}
