/*
 * Creates a channel configuration from description, type, lock flag and daily limit, then calls
 * GenerateNewIdentity on it.
 */
namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.AlternateChannelConfigurationAgg
{
    public static class AlternateChannelConfigurationFactory
    {
        public static AlternateChannelConfiguration CreateAlternateChannelConfiguration(string description, short type, bool isLocked, decimal dailyLimit)
        {
            var alternateChannelConfiguration = new AlternateChannelConfiguration
            {
                Description = description,
                Type = type,
                IsLocked = isLocked,
                DailyLimit = dailyLimit
            };

            // Here the properties are set in the initializer before GenerateNewIdentity runs;
            // ModifiedBy and ModifiedDate stay null.
            alternateChannelConfiguration.GenerateNewIdentity();

            return alternateChannelConfiguration;
        }
    }
}
