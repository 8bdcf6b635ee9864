/*
 * Configures a mobile-to-bank terminal: its chart-of-account link, an optional payroll number
 * type, description, business short code, bill reference prefix, collection account padding, and
 * flags for matching by payroll number type or by sender number and for tracking aggregate excess.
 * IsLocked changes only through Lock and UnLock.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.MobileToBankTerminalAgg
{
    public class MobileToBankTerminal : Entity
    {
        public Guid ChartOfAccountId { get; set; }

        public Guid? PayrollNumberTypeId { get; set; }

        public string Description { get; set; }

        public string BusinessShortCode { get; set; }

        public string BillRefNumberPrefix { get; set; }

        public int CollectionAccountPadding { get; set; }

        public bool MatchByPayrollNumberType { get; set; }

        public bool MatchByMSISDN { get; set; }

        public bool TrackAggregateExcess { get; set; }

        public bool IsLocked { get; private set; }

        public void Lock()
        {
            IsLocked = true;
        }

        public void UnLock()
        {
            IsLocked = false;
        }
    }
}
