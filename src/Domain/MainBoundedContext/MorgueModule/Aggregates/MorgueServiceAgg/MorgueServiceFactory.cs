/*
 * Creates a MorgueService with the given description and a new identity. IsLocked keeps its
 * default of false, so the service starts unlocked.
 */
namespace Domain.MainBoundedContext.MorgueModule.Aggregates.MorgueServiceAgg
{
    public static class MorgueServiceFactory
    {
        public static MorgueService CreateMorgueService(string description)
        {
            var morgueService = new MorgueService { Description = description };

            morgueService.GenerateNewIdentity();

            return morgueService;
        }
    }
}
