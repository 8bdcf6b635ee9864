/*
 * A single withdrawal notification category, invoice termination, valued one with a label.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum WithdrawalNotificationCategory
    {
        [Description("Invoice Termination")]
        InvoiceTermination = 1
    }
}
