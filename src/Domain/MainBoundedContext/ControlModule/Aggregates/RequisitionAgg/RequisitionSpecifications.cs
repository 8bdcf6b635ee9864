/*
 * Builds query predicates for requisitions. One search matches Reason or the inherited CreatedBy.
 * Others add record status, a created-date window or a department to it, and the text test is
 * ANDed on only when text is given. Blank text never adds a condition.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.RequisitionAgg
{
    public static class RequisitionSpecifications
    {
        public static Specification<Requisition> DefaultSpec()
        {
            return new TrueSpecification<Requisition>();
        }

        public static Specification<Requisition> RequisitionFullText(string text)
        {
            // Blank text returns the TrueSpecification, so no Reason or CreatedBy test is built.
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<Requisition>();

            return new DirectSpecification<Requisition>(c => c.Reason.Contains(text) || c.CreatedBy.Contains(text));
        }

        public static Specification<Requisition> RequisitionByRecordStatusWithDateRange(int recordStatus, string text, DateTime startDate, DateTime endDate)
        {
            // recordStatus is an int compared with the byte property, so a value above 255 matches
            // nothing. Both date bounds are inclusive and keep their time parts: with endDate at
            // 00:00 on day 3, a requisition created at 08:00 on day 3 is excluded.
            Specification<Requisition> specification = new DirectSpecification<Requisition>(c => c.RecordStatus == recordStatus && c.CreatedDate >= startDate && c.CreatedDate <= endDate);

            if (!string.IsNullOrWhiteSpace(text))
                specification &= new DirectSpecification<Requisition>(c => c.Reason.Contains(text) || c.CreatedBy.Contains(text));

            return specification;
        }

        public static Specification<Requisition> RequisitionByDepartmentIdAndRecordStatusWithDateRange(Guid departmentId, int recordStatus, string text, DateTime startDate, DateTime endDate)
        {
            // Same as the record status search but also pinned to one department, with the same
            // inclusive, time-sensitive date bounds.
            Specification<Requisition> specification = new DirectSpecification<Requisition>(c => c.DepartmentId == departmentId && c.RecordStatus == recordStatus && c.CreatedDate >= startDate && c.CreatedDate <= endDate);

            if (!string.IsNullOrWhiteSpace(text))
                specification &= new DirectSpecification<Requisition>(c => c.Reason.Contains(text) || c.CreatedBy.Contains(text));

            return specification;
        }

        public static Specification<Requisition> RequisitionsByDepartmentIdWithText(Guid departmentId, string text)
        {
            // Without text this yields every requisition of the department, whatever its status or
            // date.
            Specification<Requisition> specification = new DirectSpecification<Requisition>(c => c.DepartmentId == departmentId);

            if (!string.IsNullOrWhiteSpace(text))
                specification &= new DirectSpecification<Requisition>(c => c.Reason.Contains(text) || c.CreatedBy.Contains(text));

            return specification;
        }
    }
}
