/*
 * Whether a loan guarantee comes from an Individual (1) or Corporate (2) party.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum LoanGuaranteeType
    {
        [Description("Individual")]
        Individual = 1,

        [Description("Corporate")]
        Corporate = 2
    }
}
