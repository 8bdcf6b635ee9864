/*
 * Records one entry in an employee's leave history: the leave type, days, reference, deductible
 * flag, adjustment kind and the running balance after it.
 */
using System;

namespace Application.MainBoundedContext.DTO.HumanResourcesModule
{
    public class EmployeeLeaveHistoryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid EmployeeId { get; set; }

        public Guid LeaveTypeId { get; set; }

        public string LeaveTypeDescription { get; set; }

        /// <summary>
        /// LeaveDays and CumulativeBalance are doubles, so half days such as 0.5 can be held.
        /// </summary>
        public double LeaveDays { get; set; }

        public string Reference { get; set; }

        public bool IsDeductible { get; set; }

        public int AdjustmentType { get; set; }

        public double CumulativeBalance { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
