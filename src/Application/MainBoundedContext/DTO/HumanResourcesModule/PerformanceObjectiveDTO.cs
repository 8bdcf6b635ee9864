/*
 * Carries one performance objective of an employee under a pillar, with the pillar's description
 * flattened in, a required description, lock flag and creation date.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.HumanResourcesModule
{
    public class PerformanceObjectiveDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid PerformancePillarId { get; set; }

        public string PerformancePillarDescription { get; set; }

        public Guid EmployeeId { get; set; }

        [Required(ErrorMessage = "Description is required.")]
        public string Description { get; set; }

        public bool IsLocked { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
