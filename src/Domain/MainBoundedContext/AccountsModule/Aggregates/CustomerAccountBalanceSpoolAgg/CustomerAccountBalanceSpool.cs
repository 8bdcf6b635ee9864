/*
 * Header of a customer account balance spool: the posting period, a statistic code, a Duration, a
 * date filter code and a reference. The two integer codes are stored raw. They are turned into
 * text by casting them to CustomerAccountBalanceStatistic and ReportDateFilter and passing them to
 * EnumHelper.GetDescription.
 */
using System;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.PostingPeriodAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountBalanceSpoolAgg
{
    public class CustomerAccountBalanceSpool : Entity
    {
        public Guid PostingPeriodId { get; set; }

        public virtual PostingPeriod PostingPeriod { get; set; }

        public int Statistic { get; set; }

        /// <summary>
        /// Worked out on each read; there is no setter and nothing is stored.
        /// </summary>
        public string StatisticDescription
        {
            get { return EnumHelper.GetDescription((CustomerAccountBalanceStatistic)Statistic); }
        }

        public Duration Duration { get; set; }

        public int DateFilter { get; set; }

        public string DateFilterDescription
        {
            get { return EnumHelper.GetDescription((ReportDateFilter)DateFilter); }
        }

        public string Reference { get; set; }
    }
}
