/*
 * Creates an AlternateChannelMessageTypeIndicator from a channel type, an indicator string and a
 * description, then gives it a new identity. Nothing here prevents several indicators from sharing
 * one channel type.
 */
namespace Domain.MainBoundedContext.AlternateChannelsModule.Aggregates.AlternateChannelMessageTypeIndicatorAgg
{
    public static class AlternateChannelMessageTypeIndicatorFactory
    {
        public static AlternateChannelMessageTypeIndicator CreateAlternateChannelMessageTypeIndicator(int alternateChannelType, string messageTypeIndicator, string description)
        {
            var alternateChannelMessageTypeIndicator = new AlternateChannelMessageTypeIndicator
            {
                AlternateChannelType = alternateChannelType,
                MessageTypeIndicator = messageTypeIndicator,
                Description = description
            };

            alternateChannelMessageTypeIndicator.GenerateNewIdentity();

            return alternateChannelMessageTypeIndicator;
        }
    }
}
