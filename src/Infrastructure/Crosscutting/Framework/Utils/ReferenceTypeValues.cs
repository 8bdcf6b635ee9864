/*
 * Reference types; only MorguePatient (1) is defined, with Description text.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum ReferenceTypeValues
    {
        [Description("Morgue Patient")]
        MorguePatient = 1
    }
}
