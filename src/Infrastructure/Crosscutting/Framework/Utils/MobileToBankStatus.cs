/*
 * Whether a mobile-to-bank item is posted; NotPosted is 0, the default value.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum MobileToBankStatus
    {
        [Description("Not Posted")]
        NotPosted = 0,

        [Description("Posted")]
        Posted = 1
    }
}
