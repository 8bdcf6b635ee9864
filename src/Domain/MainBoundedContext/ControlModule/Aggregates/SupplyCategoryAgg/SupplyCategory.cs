/*
 * Holds a supply category, which has only a description.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.SupplyCategoryAgg
{
    public class SupplyCategory : Entity
    {
        public string Description { get; set; }
    }
}
