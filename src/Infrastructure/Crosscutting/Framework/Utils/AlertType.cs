/*
 * Alert kinds; only None, the zero value, so unset fields read as None.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum AlertType
    {
        [Description("None")]
        None = 0
    }
}
