/*
 * States a guarantor attachment history entry can record: Attached (1) or Relieved (2).
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum LoanGuarantorAttachmentHistoryEntryStatus
    {
        [Description("Attached")]
        Attached = 1,

        [Description("Relieved")]
        Relieved = 2
    }
}
