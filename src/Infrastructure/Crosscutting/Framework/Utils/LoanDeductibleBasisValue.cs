/*
 * Bases for a deductible amount; one is defined, RecomputedTopUpBalance (1).
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum LoanDeductibleBasisValue
    {
        [Description("Recomputed Top Up Balance")]
        RecomputedTopUpBalance = 1
    }
}
