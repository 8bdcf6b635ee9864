/*
 * Only fiscal count status is Posted, numbered 1.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum FiscalCountStatus
    {
        [Description("Posted")]
        Posted = 1
    }
}
