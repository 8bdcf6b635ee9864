/*
 * A single text message category whose Description reads Broadcast, unlike the member's casing.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum TextMessageCategory
    {
        [Description("Broadcast")]
        BroadCast = 1
    }
}
