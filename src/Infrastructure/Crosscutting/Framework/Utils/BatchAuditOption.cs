/*
 * Choices when auditing a batch, numbered from 1: audit, approve or defer.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum BatchAuditOption
    {
        [Description("Audit")]
        Audit = 1,

        [Description("Approve")]
        Approve = 2,

        [Description("Defer")]
        Defer = 3
    }
}
