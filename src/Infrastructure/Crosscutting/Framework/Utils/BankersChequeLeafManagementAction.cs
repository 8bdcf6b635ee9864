/*
 * Actions on a banker's cheque leaf: flag it or unflag it.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum BankersChequeLeafManagementAction
    {
        [Description("Flag")]
        Flag = 1,

        [Description("Unflag")]
        Unflag = 2
    }
}
