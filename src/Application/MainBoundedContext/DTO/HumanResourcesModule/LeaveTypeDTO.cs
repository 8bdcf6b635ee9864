/*
 * Carries a leave type's id, description, days category code and whether its days are deductible.
 */
using System;

namespace Application.MainBoundedContext.DTO.HumanResourcesModule
{
    public class LeaveTypeDTO
    {
        public Guid Id { get; set; }

        public string Description { get; set; }

        public int DaysCategory { get; set; }

        public bool IsDeductible { get; set; }
    }
}
