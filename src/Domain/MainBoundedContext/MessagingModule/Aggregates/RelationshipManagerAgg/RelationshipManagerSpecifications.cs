/*
 * Filters for relationship managers: all of them, those of one type linked to a reference id,
 * those of one employee, and a type-bound search with a lock filter and remarks text. Each returns
 * a DirectSpecification or stacks several with &, so every added condition narrows the result.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.RelationshipManagerAgg
{
    public static class RelationshipManagerSpecifications
    {
        public static Specification<RelationshipManager> DefaultSpec()
        {
            return new TrueSpecification<RelationshipManager>();
        }

        /// <summary>
        /// The reference id is compared with both the employee id and the supplier id, so one Guid
        /// finds either kind of link; the type must match too.
        /// </summary>
        public static Specification<RelationshipManager> RelationshipManagerWithIdAndType(Guid referenceId, int type)
        {
            return new DirectSpecification<RelationshipManager>(r => (r.EmployeeId == referenceId || r.SupplierId == referenceId) && r.Type == type);
        }

        public static Specification<RelationshipManager> EmployeeRelationshipManager(Guid employeeId)
        {
            return new DirectSpecification<RelationshipManager>(r => r.EmployeeId == employeeId);
        }

        /// <summary>
        /// Managers of one type whose remarks hold the text; filter 1 keeps the unlocked ones, 2 the locked ones,
        /// any other value both.
        /// </summary>
        public static Specification<RelationshipManager> RelationshipManagerFullText(string text, int filter, int type)
        {
            // The type condition always applies; the lock and text conditions are added to it only
            // when asked for.
            Specification<RelationshipManager> specification = new DirectSpecification<RelationshipManager>(r => r.Type == type);

            if (filter == 1 || filter == 2)
            {
                // filter 2 yields true and filter 1 yields false, and this value is captured by
                // the lambda below.
                var isLocked = filter == 2;

                specification &= new DirectSpecification<RelationshipManager>(r => r.IsLocked == isLocked);
            }

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            // Lowered once outside the lambda, so each remarks value, also lowered, is compared in
            // one case.
            text = text.Trim().ToLower();

            return specification & new DirectSpecification<RelationshipManager>(r => r.Remarks.ToLower().Contains(text));
        }
    }
}
