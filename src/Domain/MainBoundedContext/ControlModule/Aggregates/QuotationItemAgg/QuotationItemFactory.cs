/*
 * Builds a quotation line for a given quotation and item register entry, calling
 * GenerateNewIdentity on the new instance and then copying each argument onto the matching
 * property.
 */
using System;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.QuotationItemAgg
{
    public static class QuotationItemFactory
    {
        public static QuotationItem CreateQuotationItem(Guid quotationId, Guid itemRegisterId, decimal quantity, decimal unitCost, decimal totalCost, int daysToDeliver)
        {
            var quotationItem = new QuotationItem();

            quotationItem.GenerateNewIdentity();

            quotationItem.QuotationId = quotationId;

            quotationItem.ItemRegisterId = itemRegisterId;

            quotationItem.Quantity = quantity;

            quotationItem.UnitCost = unitCost;

            // TotalCost is stored exactly as passed and is not derived here, so 10 units at 2.50
            // with a totalCost of 30 are kept as given.
            quotationItem.TotalCost = totalCost;

            quotationItem.DaysToDeliver = daysToDeliver;

            return quotationItem;
        }
    }
}
