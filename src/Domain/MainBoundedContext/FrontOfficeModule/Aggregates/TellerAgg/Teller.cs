/*
 * Teller entity holding a numeric type, a code, a description and optional chart-of-account links
 * for its main, shortage and excess accounts.
 */
using System;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.TellerAgg
{
    public class Teller : Entity
    {
        public int Type { get; set; }

        /// <summary>
        /// Casts the stored integer to TellerType and returns the description text of that enum
        /// value.
        /// </summary>
        public string TypeDescription
        {
            get { return EnumHelper.GetDescription((TellerType)Type); }
        }

        public short Code { get; set; }

        public string Description { get; set; }

        public Guid? ChartOfAccountId { get; set; }

        public Guid? ShortageChartOfAccountId { get; set; }

        public Guid? ExcessChartOfAccountId { get; set; }
    }
}
