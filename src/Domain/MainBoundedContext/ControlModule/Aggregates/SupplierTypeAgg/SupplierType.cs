/*
 * Holds a supplier type: a description and two optional chart of account ids.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.ChartOfAccountAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.SupplierTypeAgg
{
    public class SupplierType : Entity
    {
        public string Description { get; set; }

        public Guid? ChartOfAccountId { get; set; }

        public virtual ChartOfAccount ChartOfAccount { get; set; }

        /// <summary>
        /// Only ChartOfAccountId has a navigation property; this second id is held as a bare
        /// nullable Guid.
        /// </summary>
        public Guid? GoodsReceivedNotInvoicedChartOfAccountId { get; set; }
    }
}
