/*
 * Two events that can set off an account alert, numbered from 1.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum AccountAlertTrigger
    {
        [Description("Open Account")]
        OpenAccount = 1,

        [Description("New Member Registered")]
        NewMemberRegistered = 2
    }
}
