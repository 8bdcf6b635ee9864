/*
 * Ticket states valued 1, 2, 4 and 8, powers of two, so each state has its own bit.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum TicketStatus
    {
        [Description("New")]
        New = 1,

        [Description("Open")]
        Open = 2,

        [Description("Resolved")]
        Resolved = 4,

        [Description("Re-Opened")]
        ReOpened = 8
    }
}
