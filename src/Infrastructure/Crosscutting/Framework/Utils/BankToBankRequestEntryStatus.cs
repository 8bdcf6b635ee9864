/*
 * States of a bank-to-bank request entry: pending, posted or rejected, numbered 1 to 3.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum BankToBankRequestEntryStatus
    {
        [Description("Pending")]
        Pending = 1,

        [Description("Posted")]
        Posted = 2,

        [Description("Rejected")]
        Rejected = 3
    }
}
