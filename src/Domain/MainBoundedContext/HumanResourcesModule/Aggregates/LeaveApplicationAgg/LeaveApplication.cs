using System;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeAgg;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.LeaveTypeAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.LeaveApplicationAgg
{
    public class LeaveApplication : Entity
    {
        public Guid EmployeeId { get; set; }

        public virtual Employee Employee { get; set; }

        public Guid LeaveTypeId { get; set; }

        public virtual LeaveType LeaveType { get; set; }

        public Guid? StandInEmployeeId { get; set; }

        public double LeaveDays { get; set; }

        public string Reason { get; set; }

        public int Category { get; set; }

        public virtual Duration Duration { get; set; }

        public virtual TimeDuration TimeDuration { get; set; }

        /// <summary>
        /// The leave specifications filter on this field, comparing it with LeaveApplicationStatus
        /// values. The factory does not set it, so it starts at 0.
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// Separate from Status. The factory sets it to WorkflowRecordStatus.Pending.
        /// </summary>
        public byte RecordStatus { get; set; }

        public string AuthorizedBy { get; set; }

        public DateTime? AuthorizedDate { get; set; }

        /// <summary>
        /// RecalledDays and RecalledDate are nullable and stay null until a recall is recorded.
        /// </summary>
        public double? RecalledDays { get; set; }

        public string RecallRemarks { get; set; }

        public string RecalledBy { get; set; }

        public DateTime? RecalledDate { get; set; }
    }
}
