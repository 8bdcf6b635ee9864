/*
 * Single chart-of-account customer type, Supplier, numbered 1.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum ChartOfAccountCustomerType
    {
        [Description("Supplier")]
        Supplier = 1
    }
}
