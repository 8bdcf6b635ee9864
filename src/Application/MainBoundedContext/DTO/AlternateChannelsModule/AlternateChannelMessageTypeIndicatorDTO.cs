/*
 * Maps a message type indicator code to a description under an integer alternate channel type; its
 * comparer ignores Id and channel type.
 */
using System;

namespace Application.MainBoundedContext.DTO.AlternateChannelsModule
{
    public class AlternateChannelMessageTypeIndicatorDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public int AlternateChannelType { get; set; }

        public string MessageTypeIndicator { get; set; }

        public string Description { get; set; }
    }
}
