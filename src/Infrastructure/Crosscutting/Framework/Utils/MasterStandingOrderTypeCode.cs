/*
 * Type codes for a master standing order: Savings (1) and Account (2).
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum MasterStandingOrderTypeCode
    {
        [Description("Savings")]
        Savings = 1,

        [Description("Account")]
        Account = 2
    }
}
