/*
 * Carries an employment sector: its description, a decimal median income, a lock flag and audit
 * fields.
 */
using System;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class EmploymentSectorDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string Description { get; set; }

        public decimal MedianIncome { get; set; }

        public bool IsLocked { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
