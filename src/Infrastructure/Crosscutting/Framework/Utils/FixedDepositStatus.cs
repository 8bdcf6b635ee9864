/*
 * Fixed deposit states Active (1) and Lien (2); the default 0 names neither.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum FixedDepositStatus
    {
        [Description("Active")]
        Active = 1,

        [Description("Lien")]
        Lien = 2
    }
}
