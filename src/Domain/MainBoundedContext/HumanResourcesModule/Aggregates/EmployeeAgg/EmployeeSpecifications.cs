/*
 * Builds query filters over employees: by customer id, customer serial number, id list, branch and
 * department lists, and department. It also builds a free-text search whose fields depend on a
 * CustomerFilter value. Filters are composed with & and | starting from a match-all default, so a
 * condition that is absent adds no restriction.
 */
using System;
using System.Linq;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeAgg
{
    public static class EmployeeSpecifications
    {
        public static Specification<Employee> DefaultSpec()
        {
            return new TrueSpecification<Employee>();
        }

        public static Specification<Employee> EmployeeWithCustomerId(Guid customerId)
        {
            return new DirectSpecification<Employee>(x => x.CustomerId == customerId);
        }

        public static Specification<Employee> EmployeeWithCustomerSerialNumber(int serialNumber)
        {
            return new DirectSpecification<Employee>(x => x.Customer.SerialNumber == serialNumber);
        }

        public static Specification<Employee> EmployeeWithIds(params Guid[] employeeIds)
        {
            // An empty id array matches no employee, unlike the list parameters of the next
            // method.
            return new DirectSpecification<Employee>(x => employeeIds.Contains(x.Id));
        }

        /// <summary>
        /// Employees of the given branches and departments; an empty list does not restrict.
        /// </summary>
        public static Specification<Employee> EmployeeWithBranchIdsAndDepartmentIds(Guid[] branchIds, Guid[] departmentIds)
        {
            // Starting from match-all lets each list add its condition only when it is non-empty;
            // when both lists are empty, every employee matches.
            Specification<Employee> spec = DefaultSpec();

            if (branchIds.Any())
                spec &= new DirectSpecification<Employee>(x => branchIds.Contains(x.BranchId));

            // Once any department id is given, employees without a department are excluded because
            // the HasValue check fails for them.
            if (departmentIds.Any())
                spec &= new DirectSpecification<Employee>(x => x.DepartmentId.HasValue && departmentIds.Contains(x.DepartmentId.Value));

            return spec;
        }

        public static Specification<Employee> EmployeeWithDepartmentId(Guid departmentId, string text, int employeeFilter)
        {
            // When the text is blank, the full-text part is match-all, so only the department id
            // restricts the result.
            return new DirectSpecification<Employee>(x => x.DepartmentId == departmentId) & EmployeeFullText(text, employeeFilter);
        }

        /// <summary>
        /// Matches the text in the name, the mobile line or both, as the filter (a CustomerFilter) says.
        /// </summary>
        public static Specification<Employee> EmployeeFullText(string text, int employeeFilter)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            text = text.Trim().ToLower();

            var nameSpec = new DirectSpecification<Employee>(x => x.Customer.Individual.FirstName.ToLower().Contains(text) || x.Customer.Individual.LastName.ToLower().Contains(text));
            var mobileLineSpec = new DirectSpecification<Employee>(x => x.Customer.Address.MobileLine.Contains(text));

            switch ((CustomerFilter)employeeFilter)
            {
                case CustomerFilter.Name:
                    return nameSpec;
                case CustomerFilter.MobileLine:
                    return mobileLineSpec;
                default:
                    // Any other filter value searches name, mobile line and designation
                    // description together; for example, a filter that is neither Name nor
                    // MobileLine, with the text "cash", matches an employee whose designation
                    // reads "Cashier".
                    return nameSpec | mobileLineSpec | new DirectSpecification<Employee>(x => x.Designation.Description.ToLower().Contains(text));
            }
        }
    }
}
