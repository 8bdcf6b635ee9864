using System;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class CostDistributionDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid CostDistributionRuleId { get; set; }

        public Guid CostCenterId { get; set; }

        public string Description { get; set; }

        [Range(0, 100, ErrorMessage = "Percentage must be between 0 and 100.")]
        public double Percentage { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
