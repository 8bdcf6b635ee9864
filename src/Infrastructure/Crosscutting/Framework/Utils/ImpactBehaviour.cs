/*
 * Only behaviour is CreditLoanGeneratesRevenue (1), shown with spaces by GetDescription.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum ImpactBehaviour
    {
        [Description("Credit Loan Generates Revenue")]
        CreditLoanGeneratesRevenue = 1
    }
}
