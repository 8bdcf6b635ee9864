/*
 * Document states 1 to 5: Captured, Verified, Busy, ProcessingException and Posted; GetDescription
 * shows 4 as "Processing Exception".
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum DocumentStatus
    {
        [Description("Captured")]
        Captured = 1,

        [Description("Verified")]
        Verified = 2,

        [Description("Busy")]
        Busy = 3,

        [Description("Processing Exception")]
        ProcessingException = 4,

        [Description("Posted")]
        Posted = 5
    }
}
