/*
 * Only credit report query type is ReportGenerator, numbered 1.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum CreditReportQueryType
    {
        [Description("Report Generator")]
        ReportGenerator = 1
    }
}
