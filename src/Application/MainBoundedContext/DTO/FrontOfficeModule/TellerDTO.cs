/*
 * Carries a teller with its type and three optional ledger account ids, any of which may be null;
 * Type is an int stored beside a separate TypeDescription.
 */
using System;

namespace Application.MainBoundedContext.DTO.FrontOfficeModule
{
    public class TellerDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public int Type { get; set; }

        public string TypeDescription { get; set; }

        public short Code { get; set; }

        public string Description { get; set; }

        public Guid? ChartOfAccountId { get; set; }

        public Guid? ShortageChartOfAccountId { get; set; }

        public Guid? ExcessChartOfAccountId { get; set; }
    }
}
