/*
 * States of a notification job: Queued (1), Posted (2) and Exception (4); the value 3 is unused.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum NotificationJobStatus
    {
        [Description("Queued")]
        Queued = 1,

        [Description("Posted")]
        Posted = 2,

        [Description("Exception")]
        Exception = 4
    }
}
