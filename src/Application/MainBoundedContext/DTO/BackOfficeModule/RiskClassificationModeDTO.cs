/*
 * Carries a risk classification mode whose NegligibleBalance also appears on each schedule as
 * RiskClassificationModeNegligibleBalance. ValidateAll rejects a blank Description, and
 * TruncateDecimals is only a flag here.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class RiskClassificationModeDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        [Required]
        public string Description { get; set; }

        public decimal NegligibleBalance { get; set; }

        public bool TruncateDecimals { get; set; }

        public bool IsActive { get; set; }

        public bool IsLocked { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
