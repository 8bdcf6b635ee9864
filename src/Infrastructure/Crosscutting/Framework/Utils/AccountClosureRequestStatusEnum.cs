/*
 * States of an account closure request: Pending is 1 and Settled is 2.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum AccountClosureRequestStatusEnum
    {
        [Description("Pending")]
        Pending = 1,

        [Description("Settled")]
        Settled = 2
    }
}
