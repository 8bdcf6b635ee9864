/*
 * Lets hash sets and Distinct treat indicators as equal by code and description, ignoring
 * AlternateChannelType as well as ids.
 */
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.AlternateChannelsModule
{
    /// <summary>
    /// Two indicators are the same when their code and description are, whatever their ids.
    /// </summary>
    public class AlternateChannelMessageTypeIndicatorDTOEqualityComparer : IEqualityComparer<AlternateChannelMessageTypeIndicatorDTO>
    {
        public bool Equals(AlternateChannelMessageTypeIndicatorDTO x, AlternateChannelMessageTypeIndicatorDTO y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x == null || y == null)
                return false;

            // String == is ordinal and case-sensitive, so codes that differ only in case count as
            // distinct.
            return x.MessageTypeIndicator == y.MessageTypeIndicator && x.Description == y.Description;
        }

        public int GetHashCode(AlternateChannelMessageTypeIndicatorDTO obj)
        {
            // Null fields hash as empty strings so that equal items get equal hashes. XOR also
            // makes swapped code and description values collide, which is harmless.
            return (obj.MessageTypeIndicator ?? string.Empty).GetHashCode() ^ (obj.Description ?? string.Empty).GetHashCode();
        }
    }
}
