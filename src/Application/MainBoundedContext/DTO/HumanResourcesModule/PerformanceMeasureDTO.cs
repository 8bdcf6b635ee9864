/*
 * Carries one measure under a performance objective within an employee appraisal period. The
 * objective's description, pillar and employee are flattened in, beside the measure's description,
 * target, weight, answer type, lock flag and creation date.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.HumanResourcesModule
{
    public class PerformanceMeasureDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid EmployeeAppraisalPeriodId { get; set; }

        public Guid PerformanceObjectiveId { get; set; }

        public string PerformanceObjectiveDescription { get; set; }

        public Guid PerformanceObjectivePerformancePillarId { get; set; }

        public Guid PerformanceObjectiveEmployeeId { get; set; }

        /// <summary>
        /// Description must be non-empty and not only whitespace to pass validation; Target and
        /// Weight carry no attributes and accept any value.
        /// </summary>
        [Required(ErrorMessage = "Description is required.")]
        public string Description { get; set; }

        public string Target { get; set; }

        public decimal Weight { get; set; }

        public int AnswerType { get; set; }

        public bool IsLocked { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
