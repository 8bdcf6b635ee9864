/*
 * Records leave taken by an employee: the leave type, the number of days, a reference and whether
 * the leave is deductible. Days are held as a double, so fractions such as 0.5 can be stored.
 */
using System;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.LeaveTypeAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeLeaveHistoryAgg
{
    public class EmployeeLeaveHistory : Entity
    {
        public Guid EmployeeId { get; set; }

        public Guid LeaveTypeId { get; set; }

        public virtual LeaveType LeaveType { get; set; }

        public double LeaveDays { get; set; }

        public string Reference { get; set; }

        public bool IsDeductible { get; set; }
    }
}
