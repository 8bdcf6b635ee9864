/*
 * Maps an alternate channel type, held as an int, to a message type indicator string and its
 * description.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AlternateChannelsModule.Aggregates.AlternateChannelMessageTypeIndicatorAgg
{
    public class AlternateChannelMessageTypeIndicator : Entity
    {
        public int AlternateChannelType { get; set; }

        public string MessageTypeIndicator { get; set; }

        public string Description { get; set; }
    }
}
