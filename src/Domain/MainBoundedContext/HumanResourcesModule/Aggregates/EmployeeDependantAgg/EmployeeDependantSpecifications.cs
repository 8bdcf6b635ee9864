/*
 * Filters employee dependants by employee, optionally narrowed by trimmed, lower-cased text
 * matched against name, relationship or remarks. Blank text leaves only the employee condition.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeDependantAgg
{
    public static class EmployeeDependantSpecifications
    {
        public static Specification<EmployeeDependant> EmployeeDependantWithEmployeeId(Guid employeeId)
        {
            return new DirectSpecification<EmployeeDependant>(x => x.EmployeeId == employeeId);
        }

        public static Specification<EmployeeDependant> EmployeeDependantWithEmployeeIdAndFullText(Guid employeeId, string text)
        {
            var spec = EmployeeDependantWithEmployeeId(employeeId);

            if (string.IsNullOrWhiteSpace(text))
                return spec;

            text = text.Trim().ToLower();

            // The text condition is joined with &, so results never come from outside the given
            // employee.
            return spec & new DirectSpecification<EmployeeDependant>(x => x.Name.ToLower().Contains(text) || x.Relationship.ToLower().Contains(text)
                || x.Remarks.ToLower().Contains(text));
        }
    }
}
