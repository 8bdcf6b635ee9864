using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum ReportCustomerFilter
    {
        /// <summary>
        /// Balance spool entries whose balances are computed (CustomerAccountBalanceSpoolEntryStatus.Queued), from which interest accrues.
        /// </summary>
        [Description("Interest")]
        Interest = 2
    }
}
