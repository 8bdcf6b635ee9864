/*
 * Message categories; only Automated (1) is defined here.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum MessageCategoryEnum
    {
        [Description("Automated")]
        Automated = 1
    }
}
