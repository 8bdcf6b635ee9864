/*
 * Builds a new receivable from the caller's values and gives it a fresh identity before returning
 * it. The caller gets an entity whose fields are set and whose identity is generated.
 */
using System;

namespace Domain.MainBoundedContext.VehicleFleetModule.Aggregates.AutoshopReceivableAgg
{
    public static class AutoshopReceivableFactory
    {
        public static AutoshopReceivable CreateAutoshopReceivable(Guid branchId, Guid postingPeriodId, Guid customerAccountId, Guid? costCenterId, string remarks, DateTime? valueDate)
        {
            // VoucherNumber is not set here, so it stays 0, and PaddedVoucherNumber reads "000000"
            // until a number is assigned.
            var autoshopReceivable = new AutoshopReceivable
            {
                BranchId = branchId,
                PostingPeriodId = postingPeriodId,
                CustomerAccountId = customerAccountId,
                CostCenterId = costCenterId,
                Remarks = remarks,
                ValueDate = valueDate,
            };

            // This runs after the properties are set, so every receivable returned has already
            // been through GenerateNewIdentity.
            autoshopReceivable.GenerateNewIdentity();

            return autoshopReceivable;
        }
    }
}
