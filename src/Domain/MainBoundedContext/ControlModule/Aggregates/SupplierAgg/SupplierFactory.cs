/*
 * Creates a supplier: GenerateNewIdentity is called, then type, description, address, credit
 * period and remarks are copied from the arguments.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.SupplierAgg
{
    public static class SupplierFactory
    {
        public static Supplier CreateSupplier(Guid supplierTypeId, string description, Address address, int creditPeriod, string remarks)
        {
            var supplier = new Supplier();

            // The returned supplier is unlocked, since IsLocked keeps its default false and is not
            // touched here.
            supplier.GenerateNewIdentity();

            supplier.SupplierTypeId = supplierTypeId;

            supplier.Description = description;

            supplier.Address = address;

            supplier.CreditPeriod = creditPeriod;

            supplier.Remarks = remarks;

            return supplier;
        }
    }
}
