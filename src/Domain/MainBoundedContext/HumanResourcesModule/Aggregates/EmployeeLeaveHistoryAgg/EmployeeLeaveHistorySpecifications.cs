/*
 * Builds the single filter that selects leave history entries matching both an employee id and a
 * leave type id.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeLeaveHistoryAgg
{
    public static class EmployeeLeaveHistorySpecifications
    {
        public static Specification<EmployeeLeaveHistory> EmployeeLeaveHistoryWithEmployeeIdAndLeaveTypeId(Guid employeeId, Guid leaveTypeId)
        {
            return new DirectSpecification<EmployeeLeaveHistory>(x => x.EmployeeId == employeeId && x.LeaveTypeId == leaveTypeId);
        }
    }
}
