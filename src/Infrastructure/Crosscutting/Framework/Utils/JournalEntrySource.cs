/*
 * Only source, value 1, shown as "Operational Variance Journal (Child)".
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum JournalEntrySource
    {
        [Description("Operational Variance Journal (Child)")]
        OperationalVarianceJournalAsChild = 1
    }
}
