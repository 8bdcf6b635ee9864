using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    /// <summary>
    /// Petty cash decisions; Approve aliases Authorize at 1, so both names store the same value.
    /// </summary>
    public enum PettyCashTransactionAuthOption
    {
        [Description("Authorize")]
        Authorize = 1,

        [Description("Approve")]
        Approve = Authorize,

        [Description("Reject")]
        Reject = 2
    }
}
