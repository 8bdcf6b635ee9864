/*
 * States of a guarantor substitution request: Saved (1) and Submitted (2).
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum LoanGuarantorSubstitutionRequestStatus
    {
        [Description("Saved")]
        Saved = 1,

        [Description("Submitted")]
        Submitted = 2
    }
}
