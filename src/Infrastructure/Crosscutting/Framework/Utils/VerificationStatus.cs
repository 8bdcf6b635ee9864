/*
 * No is zero and Yes is one, so the type's default value is No.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum VerificationStatus
    {
        [Description("No")]
        No = 0,

        [Description("Yes")]
        Yes = 1
    }
}
