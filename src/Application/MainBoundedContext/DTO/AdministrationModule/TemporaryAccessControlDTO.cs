/*
 * Describes a temporary access grant for one employee. The employee's name, branch and designation
 * are copied flat beside their ids. The grant's span is held twice: once as a start and end date,
 * and once as a separate start and end TimeSpan pair.
 */
using System;

namespace Application.MainBoundedContext.DTO.AdministrationModule
{
    public class TemporaryAccessControlDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid EmployeeId { get; set; }

        public string EmployeeCustomerFullName { get; set; }

        public Guid BranchId { get; set; }

        public int BranchCode { get; set; }

        public string BranchDescription { get; set; }

        /// <summary>
        /// Nullable, unlike the other branch fields, so a branch may carry no numbering series.
        /// </summary>
        public Guid? BranchNumberingSeriesId { get; set; }

        public Guid DesignationId { get; set; }

        public string DesignationDescription { get; set; }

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
