/*
 * Holds the settings of one mobile-to-bank terminal: its ledger account, short code, bill
 * reference prefix and padding, and its matching flags.
 */
using System;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class MobileToBankTerminalDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid ChartOfAccountId { get; set; }

        /// <summary>
        /// This id is nullable, so it can be absent; nothing here requires it when
        /// MatchByPayrollNumberType is true.
        /// </summary>
        public Guid? PayrollNumberTypeId { get; set; }

        public string Description { get; set; }

        public string BusinessShortCode { get; set; }

        public string BillRefNumberPrefix { get; set; }

        public int CollectionAccountPadding { get; set; }

        public bool MatchByPayrollNumberType { get; set; }

        public bool MatchByMSISDN { get; set; }

        public bool TrackAggregateExcess { get; set; }

        public bool IsLocked { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
