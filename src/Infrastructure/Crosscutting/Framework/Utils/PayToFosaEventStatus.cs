/*
 * Processing states of a pay-to-FOSA event: Reconciling (1), Reconciled (2), Posting (3) and
 * Failed (4), each with Description display text.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum PayToFosaEventStatus
    {
        [Description("Reconciling")]
        Reconciling = 1,

        [Description("Reconciled")]
        Reconciled = 2,

        [Description("Posting")]
        Posting = 3,

        [Description("Failed")]
        Failed = 4
    }
}
