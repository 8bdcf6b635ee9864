/*
 * Creates a funeral home from a description and an address, unlocked by default, and gives it a
 * new identity.
 */
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.FuneralHomeAgg
{
    public static class FuneralHomeFactory
    {
        public static FuneralHome CreateFuneralHome(string description, Address address)
        {
            var funeralHome = new FuneralHome { Description = description, Address = address };

            funeralHome.GenerateNewIdentity();

            return funeralHome;
        }
    }
}
