/*
 * Transaction filters DisplayAll (1) and WithinDurationPeriodFrom (2); GetDescription shows the
 * second as "Within Duration Period From".
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum GeneralLedgerTransactionFilter
    {
        [Description("Display All")]
        DisplayAll = 1,

        [Description("Within Duration Period From")]
        WithinDurationPeriodFrom = 2
    }
}
