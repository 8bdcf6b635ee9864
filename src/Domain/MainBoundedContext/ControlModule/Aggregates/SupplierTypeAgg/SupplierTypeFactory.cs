/*
 * Creates a supplier type: GenerateNewIdentity is called, then the description and both optional
 * account ids are copied from the arguments.
 */
using System;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.SupplierTypeAgg
{
    public static class SupplierTypeFactory
    {
        public static SupplierType CreateSupplierType(string description, Guid? chartOfAccountId, Guid? goodsReceivedNotInvoicedChartOfAccountId)
        {
            var supplierType = new SupplierType();

            supplierType.GenerateNewIdentity();

            supplierType.Description = description;

            // Either account id may be null, and each is stored as given with no check between
            // them.
            supplierType.ChartOfAccountId = chartOfAccountId;

            supplierType.GoodsReceivedNotInvoicedChartOfAccountId = goodsReceivedNotInvoicedChartOfAccountId;

            return supplierType;
        }
    }
}
