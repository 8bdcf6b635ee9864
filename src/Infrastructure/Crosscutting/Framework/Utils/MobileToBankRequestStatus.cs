/*
 * Mobile-to-bank request state; Pending is 0, so unassigned values read as Pending.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum MobileToBankRequestStatus
    {
        [Description("Pending")]
        Pending = 0,

        [Description("Posted")]
        Posted = 1
    }
}
