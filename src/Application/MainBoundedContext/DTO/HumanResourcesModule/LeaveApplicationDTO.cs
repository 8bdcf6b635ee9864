using System;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.DTO.HumanResourcesModule
{
    public class LeaveApplicationDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid EmployeeId { get; set; }

        public string EmployeeCustomerFullName { get; set; }

        public Guid EmployeeBranchId { get; set; }

        public Guid LeaveTypeId { get; set; }

        public string LeaveTypeDescription { get; set; }

        public int LeaveTypeDaysCategory { get; set; }

        public bool LeaveTypeIsDeductible { get; set; }

        public Guid? StandInEmployeeId { get; set; }

        public double LeaveDays { get; set; }

        public string Reason { get; set; }

        public int Category { get; set; }

        /// <summary>
        /// Computed on every read by casting Category to LeaveApplicationCategory and passing it to
        /// EnumHelper.GetDescription; it has no setter, so it is never stored or bound.
        /// </summary>
        public string CategoryDescription
        {
            get { return EnumHelper.GetDescription((LeaveApplicationCategory)Category); }
        }

        public DateTime DurationStartDate { get; set; }

        public DateTime DurationEndDate { get; set; }

        public TimeSpan TimeDurationStartTime { get; set; }

        public TimeSpan TimeDurationEndTime { get; set; }

        public int Status { get; set; }

        public int RecordStatus { get; set; }

        public string AuthorizedBy { get; set; }

        public DateTime? AuthorizedDate { get; set; }

        /// <summary>
        /// The recall fields are nullable or strings, so an application that was never recalled can
        /// leave them empty.
        /// </summary>
        public double? RecalledDays { get; set; }

        public string RecallRemarks { get; set; }

        public string RecalledBy { get; set; }

        public DateTime? RecalledDate { get; set; }

        /// <summary>
        /// OutstandingDays is an int, unlike the double LeaveDays, so it cannot hold half days.
        /// </summary>
        public int OutstandingDays { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
