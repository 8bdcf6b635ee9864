using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    /// <summary>
    /// Delivery state of a text or e-mail message.
    /// </summary>
    public enum DLRStatus
    {
        [Description("Pending")]
        Pending = 1,

        [Description("Error")]
        Error = 4
    }
}
