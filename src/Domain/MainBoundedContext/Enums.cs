/*
 * Defines the petty cash request states, numbered 1 to 4 and each carrying a Description
 * attribute; 0, the enum default, is not a named member.
 */
using System.ComponentModel;

namespace Domain.MainBoundedContext
{
    public static class Enums
    {
        public enum PettyCashRequestStatus
        {
            [Description("Processing")]
            Processing = 1,

            [Description("Authorized")]
            Authorized = 2,

            [Description("Rejected")]
            Rejected = 3,

            [Description("Paid")]
            Paid = 4
        }
    }
}
