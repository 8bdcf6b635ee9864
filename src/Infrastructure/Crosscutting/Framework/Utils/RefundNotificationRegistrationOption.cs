/*
 * How a refund notification is registered: RegisterNew (1) or RegisterCompleted (2).
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum RefundNotificationRegistrationOption
    {
        [Description("Register New")]
        RegisterNew = 1,

        [Description("Register Completed")]
        RegisterCompleted = 2
    }
}
