/*
 * Only delinquency query type, DelinquencyStatus, is numbered 1.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum DelinquencyStatusQueryType
    {
        [Description("Delinquency Status")]
        DelinquencyStatus = 1
    }
}
