/*
 * Builds PurchaseRequisition specifications. The only text field searched is CreatedBy, inherited
 * from Entity, and each filtered variant adds it only when the text has non-whitespace characters.
 * Filters can be by RecordStatus within a created-date range, by department as well, or by
 * department alone.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.PurchaseRequisitionAgg
{
    public static class PurchaseRequisitionSpecifications
    {
        public static Specification<PurchaseRequisition> DefaultSpec()
        {
            return new TrueSpecification<PurchaseRequisition>();
        }

        public static Specification<PurchaseRequisition> PurchaseRequisitionFullText(string text)
        {
            // Null, empty or whitespace text gives the TrueSpecification instead of a CreatedBy
            // filter.
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<PurchaseRequisition>();

            return new DirectSpecification<PurchaseRequisition>(c => c.CreatedBy.Contains(text));
        }

        public static Specification<PurchaseRequisition> PurchaseRequisitionByRecordStatusWithDateRange(int recordStatus, string text, DateTime startDate, DateTime endDate)
        {
            // Both bounds are inclusive; an endDate at midnight drops requisitions created later
            // that day.
            Specification<PurchaseRequisition> specification = new DirectSpecification<PurchaseRequisition>(c => c.RecordStatus == recordStatus && c.CreatedDate >= startDate && c.CreatedDate <= endDate);

            if (!string.IsNullOrWhiteSpace(text))
                specification &= new DirectSpecification<PurchaseRequisition>(c => c.CreatedBy.Contains(text));

            return specification;
        }

        public static Specification<PurchaseRequisition> PurchaseRequisitionByDepartmentIdAndRecordStatusWithDateRange(Guid departmentId, int recordStatus, string text, DateTime startDate, DateTime endDate)
        {
            // Same as the previous method with DepartmentId added to the base condition, giving
            // one department's requisitions in a given record status and date window.
            Specification<PurchaseRequisition> specification = new DirectSpecification<PurchaseRequisition>(c => c.DepartmentId == departmentId && c.RecordStatus == recordStatus && c.CreatedDate >= startDate && c.CreatedDate <= endDate);

            if (!string.IsNullOrWhiteSpace(text))
                specification &= new DirectSpecification<PurchaseRequisition>(c => c.CreatedBy.Contains(text));

            return specification;
        }

        public static Specification<PurchaseRequisition> PurchaseRequisitionsByDepartmentIdWithText(Guid departmentId, string text)
        {
            // No status or date limit here: a requisition of the department is kept unless the
            // text filter removes it.
            Specification<PurchaseRequisition> specification = new DirectSpecification<PurchaseRequisition>(c => c.DepartmentId == departmentId);

            if (!string.IsNullOrWhiteSpace(text))
                specification &= new DirectSpecification<PurchaseRequisition>(c => c.CreatedBy.Contains(text));

            return specification;
        }
    }
}
