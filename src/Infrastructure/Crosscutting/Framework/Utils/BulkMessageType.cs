/*
 * Kinds of bulk message; GetDescription shows Email as "E-mail".
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum BulkMessageType
    {
        [Description("Text")]
        Text = 1,

        [Description("E-mail")]
        Email = 2
    }
}
