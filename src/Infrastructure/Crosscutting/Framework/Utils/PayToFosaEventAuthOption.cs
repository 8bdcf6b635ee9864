/*
 * Actions on a pay-to-FOSA event record: Verify (1) or Authorize (2).
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum PayToFosaEventAuthOption
    {
        [Description("Verify")]
        Verify = 1,

        [Description("Authorize")]
        Authorize = 2
    }
}
