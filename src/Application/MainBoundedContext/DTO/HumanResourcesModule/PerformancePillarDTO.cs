/*
 * Carries a performance pillar: a required description, a decimal weight, lock flag and creation
 * date.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.HumanResourcesModule
{
    public class PerformancePillarDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        [Required(ErrorMessage = "Description is required.")]
        public string Description { get; set; }

        /// <summary>
        /// Weight has no range attribute, so any decimal passes validation.
        /// </summary>
        public decimal Weight { get; set; }

        public bool IsLocked { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
