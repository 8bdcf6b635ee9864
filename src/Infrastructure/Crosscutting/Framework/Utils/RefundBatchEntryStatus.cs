/*
 * States of a refund batch entry: Pending (1), Posting (2) and ExceptionRaised (4); the value 3 is
 * unused.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum RefundBatchEntryStatus
    {
        [Description("Pending")]
        Pending = 1,

        [Description("Posting")]
        Posting = 2,

        [Description("Exception Raised")]
        ExceptionRaised = 4
    }
}
