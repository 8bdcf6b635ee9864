/*
 * The two ways of resolving a ticket, accept or reject, with labels.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum TicketResolveOption
    {
        [Description("Accept")]
        Accept = 1,

        [Description("Reject")]
        Reject = 2
    }
}
