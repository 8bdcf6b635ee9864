/*
 * Marks a loan-aging spool entry as waiting (Queued, 1) or Posted (2).
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum LoanAgingSpoolEntryStatus
    {
        [Description("Queued")]
        Queued = 1,

        [Description("Posted")]
        Posted = 2
    }
}
