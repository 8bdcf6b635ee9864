/*
 * Only identity verification query type is Default, numbered 1.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum IdentityVerificationQueryType
    {
        [Description("Default")]
        Default = 1
    }
}
