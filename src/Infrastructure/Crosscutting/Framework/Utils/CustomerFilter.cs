/*
 * Customer search filters; All is 0, so a default filter value means All.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum CustomerFilter
    {
        [Description("All")]
        All = 0,

        [Description("Name")]
        Name = 1,

        [Description("Mobile Line")]
        MobileLine = 2
    }
}
