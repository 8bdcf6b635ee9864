/*
 * Leave category entity with a description, an integer DaysCategory and an IsDeductible flag.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.LeaveTypeAgg
{
    public class LeaveType : Entity
    {
        public string Description { get; set; }

        public int DaysCategory { get; set; }

        public bool IsDeductible { get; set; }
    }
}
