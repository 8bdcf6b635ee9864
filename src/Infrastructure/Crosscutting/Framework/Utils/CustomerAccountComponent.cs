/*
 * Customer account components numbered 1 to 5; GetDescription shows Receivable as "Interest
 * Receivable" and Payable as "Interest Charged".
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum CustomerAccountComponent
    {
        [Description("Principal")]
        Principal = 1,

        [Description("Interest Receivable")]
        Receivable = 2,

        [Description("Interest Received")]
        ReceivedInterest = 3,

        [Description("Interest Charged")]
        Payable = 4,

        [Description("Other")]
        Other = 5
    }
}
