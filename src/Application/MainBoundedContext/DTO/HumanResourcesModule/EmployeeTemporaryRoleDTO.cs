/*
 * Carries a temporary role granted to an employee: its name, a date range and TimeSpan start and
 * end times, reason, record status, remarks, lock flag and creation date.
 */
using System;

namespace Application.MainBoundedContext.DTO.HumanResourcesModule
{
    public class EmployeeTemporaryRoleDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid EmployeeId { get; set; }

        public string RoleName { get; set; }

        public DateTime DurationStartDate { get; set; }

        public DateTime DurationEndDate { get; set; }

        public TimeSpan TimeDurationStartTime { get; set; }

        public TimeSpan TimeDurationEndTime { get; set; }

        public string Reason { get; set; }

        public int RecordStatus { get; set; }

        public string Remarks { get; set; }

        public bool IsLocked { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
