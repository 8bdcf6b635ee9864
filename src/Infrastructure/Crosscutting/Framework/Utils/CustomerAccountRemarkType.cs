/*
 * Only remark type is DefaultRemarks (1), shown as "Default Remarks".
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum CustomerAccountRemarkType
    {
        [Description("Default Remarks")]
        DefaultRemarks = 1
    }
}
