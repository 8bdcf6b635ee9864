/*
 * Client categories Customer (0, the default) and NonCustomer (1), shown as "Non-Customer".
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum InsuranceClientCategory
    {
        [Description("Customer")]
        Customer = 0,

        [Description("Non-Customer")]
        NonCustomer = 1
    }
}
