/*
 * Creates a supply category by calling GenerateNewIdentity on a new instance and setting its
 * description.
 */
namespace Domain.MainBoundedContext.ControlModule.Aggregates.SupplyCategoryAgg
{
    public static class SupplyCategoryFactory
    {
        public static SupplyCategory CreateSupplyCategory(string description)
        {
            var supplyCategory = new SupplyCategory();

            supplyCategory.GenerateNewIdentity();

            supplyCategory.Description = description;

            return supplyCategory;
        }
    }
}
