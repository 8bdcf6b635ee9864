/*
 * Registration origins; only SelfRegistration, numbered 2, is defined.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum Origin
    {
        [Description("Self Registration")]
        SelfRegistration = 2
    }
}
