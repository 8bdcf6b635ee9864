/*
 * Creates a DirectPurchase by calling GenerateNewIdentity and setting the given branch, remarks
 * and record status; ReferenceNumber and AuthorizedDate are not arguments and keep their defaults
 * of zero and null.
 */
using System;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.DirectPurchaseAgg
{
    public static class DirectPurchaseFactory
    {
        public static DirectPurchase CreateDirectPurchase(Guid branchId, string remarks, byte recordStatus)
        {
            var directPurchase = new DirectPurchase();

            directPurchase.GenerateNewIdentity();

            directPurchase.BranchId = branchId;

            directPurchase.Remarks = remarks;

            directPurchase.RecordStatus = recordStatus;

            return directPurchase;
        }
    }
}
