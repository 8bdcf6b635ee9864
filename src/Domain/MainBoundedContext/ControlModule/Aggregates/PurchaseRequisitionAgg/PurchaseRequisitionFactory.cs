/*
 * Creates a PurchaseRequisition with a fresh identity, storing department, branch and expected
 * date as given and narrowing recordStatus from int to byte. ReferenceNumber stays 0 and
 * AuthorizedDate null.
 */
using System;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.PurchaseRequisitionAgg
{
    public static class PurchaseRequisitionFactory
    {
        public static PurchaseRequisition CreatePurchaseRequisition(Guid departmentId, Guid branchId, DateTime expectedDate, int recordStatus)
        {
            var purchaseRequisition = new PurchaseRequisition();

            purchaseRequisition.GenerateNewIdentity();

            purchaseRequisition.DepartmentId = departmentId;

            purchaseRequisition.BranchId = branchId;

            purchaseRequisition.ExpectedDate = expectedDate;

            purchaseRequisition.RecordStatus = (byte)recordStatus;

            return purchaseRequisition;
        }
    }
}
