/*
 * States of a banker's cheque leaf, numbered 1 to 4: vacant, written, printed or flagged.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum BankersChequeLeafStatus
    {
        [Description("Vacant")]
        Vacant = 1,

        [Description("Written")]
        Written = 2,

        [Description("Printed")]
        Printed = 3,

        [Description("Flagged")]
        Flagged = 4
    }
}
