/*
 * Mobile network carriers; a single carrier, numbered 1, is defined.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum NetworkCarrier
    {
        [Description("Safaricom")]
        SafariCom = 1
    }
}
