/*
 * Builds a new RefundNotification with a fresh identity and the given branch, refund type,
 * customer, accounts, amounts and remarks.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.RefundNotificationAgg
{
    public static class RefundNotificationFactory
    {
        public static RefundNotification CreateRefundNotification(Guid branchId, Guid refundTypeId, Guid customerId, Guid debitCustomerAccountId, Guid creditCustomerAccountId, decimal principal, decimal interest, string remarks)
        {
            var refundNotification = new RefundNotification();

            refundNotification.GenerateNewIdentity();

            refundNotification.BranchId = branchId;

            refundNotification.RefundTypeId = refundTypeId;

            refundNotification.CustomerId = customerId;

            refundNotification.DebitCustomerAccountId = debitCustomerAccountId;

            refundNotification.CreditCustomerAccountId = creditCustomerAccountId;

            refundNotification.Principal = principal;

            refundNotification.Interest = interest;

            refundNotification.Remarks = remarks;

            // Status, the approval and later stage fields, IsBatched and BatchNumber are still at
            // their default values here, and SerialNumber is left for the database to assign.
            return refundNotification;
        }
    }
}
