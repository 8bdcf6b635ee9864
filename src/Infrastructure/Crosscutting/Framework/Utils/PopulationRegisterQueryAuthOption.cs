/*
 * Decision on a population register query: Authorize (1) or Reject (2).
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum PopulationRegisterQueryAuthOption
    {
        [Description("Authorize")]
        Authorize = 1,

        [Description("Reject")]
        Reject = 2
    }
}
