/*
 * States of an entry within a batch, numbered 1 to 4; GetDescription shows ExceptionRaised as
 * "Exception Raised".
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum BatchEntryStatus
    {
        [Description("Pending")]
        Pending = 1,

        [Description("Posted")]
        Posted = 2,

        [Description("Exception Raised")]
        ExceptionRaised = 3,

        [Description("Reversed")]
        Reversed = 4
    }
}
