/*
 * Only journal category is Payment, numbered 1.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum JournalCategory
    {
        [Description("Payment")]
        Payment = 1
    }
}
