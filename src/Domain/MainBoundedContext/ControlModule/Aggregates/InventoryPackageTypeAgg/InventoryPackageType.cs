/*
 * Holds an inventory package type as just a description and remarks.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.InventoryPackageTypeAgg
{
    public class InventoryPackageType : Entity
    {
        public string Description { get; set; }

        public string Remarks { get; set; }
    }
}
