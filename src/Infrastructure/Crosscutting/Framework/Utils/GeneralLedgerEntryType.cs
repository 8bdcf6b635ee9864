/*
 * Entry types Single (1) and Multi (2); the default 0 names neither.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum GeneralLedgerEntryType
    {
        [Description("Single")]
        Single = 1,

        [Description("Multi")]
        Multi = 2
    }
}
