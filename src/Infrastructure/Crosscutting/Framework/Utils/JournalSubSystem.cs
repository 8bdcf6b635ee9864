/*
 * Only subsystem is GeneralLedgerEntry (1), shown as "General Ledger Entry".
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum JournalSubSystem
    {
        [Description("General Ledger Entry")]
        GeneralLedgerEntry = 1
    }
}
