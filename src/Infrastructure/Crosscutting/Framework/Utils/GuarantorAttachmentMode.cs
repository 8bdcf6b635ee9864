/*
 * Guarantor attachment modes Proportional, Equal and Manual, numbered 1 to 3; the default 0 names
 * none.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum GuarantorAttachmentMode
    {
        [Description("Proportional")]
        Proportional = 1,

        [Description("Equal")]
        Equal = 2,

        [Description("Manual")]
        Manual = 3
    }
}
