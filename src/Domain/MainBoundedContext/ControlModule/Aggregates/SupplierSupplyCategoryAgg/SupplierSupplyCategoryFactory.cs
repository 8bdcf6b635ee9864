/*
 * Creates a supplier-to-category link from the two ids after GenerateNewIdentity is called.
 */
using System;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.SupplierSupplyCategoryAgg
{
    public static class SupplierSupplyCategoryFactory
    {
        public static SupplierSupplyCategory CreateSupplierSupplyCategory(Guid supplierId, Guid supplyCategoryId)
        {
            var supplierSupplyCategory = new SupplierSupplyCategory();

            // Nothing here checks whether the same supplier and category pair already has a link.
            supplierSupplyCategory.GenerateNewIdentity();

            supplierSupplyCategory.SupplierId = supplierId;

            supplierSupplyCategory.SupplyCategoryId = supplyCategoryId;

            return supplierSupplyCategory;
        }
    }
}
