/*
 * Decision applied when processing a loan reschedule request: Accept (1) or Reject (2).
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum LoanRescheduleRequestProcessingOption
    {
        [Description("Accept")]
        Accept = 1,

        [Description("Reject")]
        Reject = 2
    }
}
