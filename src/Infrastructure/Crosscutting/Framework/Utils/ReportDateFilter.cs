/*
 * Report date filters; only PostingPeriodYTDSummation (1) is defined.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum ReportDateFilter
    {
        [Description("Posting Period YTD Summation")]
        PostingPeriodYTDSummation = 1
    }
}
