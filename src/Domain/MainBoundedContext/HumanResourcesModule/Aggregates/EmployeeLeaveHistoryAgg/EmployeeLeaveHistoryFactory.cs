/*
 * Creates a leave history entry for an employee from a leave type, number of days, reference and
 * deductible flag, then generates its identity and returns it. leaveDays is stored exactly as
 * passed.
 */
using System;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeLeaveHistoryAgg
{
    public static class EmployeeLeaveHistoryFactory
    {
        public static EmployeeLeaveHistory CreateEmployeeLeaveHistory(Guid employeeId, Guid leaveTypeId, double leaveDays, string reference, bool isDeductible)
        {
            var employeeLeaveHistory = new EmployeeLeaveHistory
            {
                EmployeeId = employeeId,
                LeaveTypeId = leaveTypeId,
                LeaveDays = leaveDays,
                Reference = reference,
                IsDeductible = isDeductible,
            };

            employeeLeaveHistory.GenerateNewIdentity();

            return employeeLeaveHistory;
        }
    }
}
