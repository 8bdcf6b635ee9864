/*
 * A single text message priority, Immediate, with a matching Description label.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum TextMessagePriority
    {
        [Description("Immediate")]
        Immediate = 1
    }
}
