/*
 * Only member is Undefined (0), which is also the type's default.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum CommissionTypes
    {
        [Description("Undefined")]
        Undefined = 0
    }
}
