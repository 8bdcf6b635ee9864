/*
 * Choice when registering a guarantor substitution: Save only (1), or Save and Submit (2).
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum LoanGuarantorSubstitutionRegistrationOption
    {
        [Description("Save")]
        Save = 1,

        [Description("Save And Submit")]
        SaveAndSubmit = 2
    }
}
