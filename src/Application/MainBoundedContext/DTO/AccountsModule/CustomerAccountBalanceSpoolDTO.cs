/*
 * Describes one customer account balance spool over a posting period and a date range. Its
 * statistic and its date filter are each held as an int plus a separate description string, and
 * nothing here derives the description from the int.
 */
using System;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class CustomerAccountBalanceSpoolDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid PostingPeriodId { get; set; }

        public int Statistic { get; set; }

        public string StatisticDescription { get; set; }

        public DateTime DurationStartDate { get; set; }

        public DateTime DurationEndDate { get; set; }

        public int DateFilter { get; set; }

        public string DateFilterDescription { get; set; }

        public string Reference { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
