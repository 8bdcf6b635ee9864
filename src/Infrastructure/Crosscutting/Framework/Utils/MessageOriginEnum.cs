/*
 * Where a message comes from; only Automated (1) is defined.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum MessageOriginEnum
    {
        [Description("Automated")]
        Automated = 1
    }
}
