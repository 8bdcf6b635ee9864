/*
 * Creates a PerformancePillar from a description and a weight, calls GenerateNewIdentity, and
 * returns it unlocked.
 */
namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.PerformancePillarAgg
{
    public static class PerformancePillarFactory
    {
        public static PerformancePillar CreatePerformancePillar(string description, decimal weight)
        {
            var performancePillar = new PerformancePillar
            {
                Description = description,
                Weight = weight,
            };

            // Runs after both values are set. The weight is stored as given.
            performancePillar.GenerateNewIdentity();

            return performancePillar;
        }
    }
}
