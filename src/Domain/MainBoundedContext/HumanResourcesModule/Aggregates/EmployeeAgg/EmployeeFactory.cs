/*
 * Creates an employee from a customer, branch, designation, optional department and two-factor
 * flag, then generates its identity afterward. The new employee starts unlocked because IsLocked
 * is never set and stays false.
 */
using System;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeAgg
{
    public static class EmployeeFactory
    {
        public static Employee CreateEmployee(Guid customerId, Guid branchId, Guid designationId, Guid? departmentId, bool enforceTextBased2FA)
        {
            var employee = new Employee
            {
                CustomerId = customerId,
                BranchId = branchId,
                DesignationId = designationId,
                DepartmentId = departmentId,
                EnforceTextBased2FA = enforceTextBased2FA,
            };

            employee.GenerateNewIdentity();

            return employee;
        }
    }
}
