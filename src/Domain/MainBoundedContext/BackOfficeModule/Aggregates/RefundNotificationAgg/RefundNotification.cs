/*
 * Persistent refund notification raised for a customer at a branch, naming a refund type, debit
 * and credit accounts, principal, interest and remarks, with a byte status. Separate remark, user
 * and nullable date fields record approval, audit, invalidation and settlement. IsBatched,
 * BatchNumber and BatchedBy record its placement in a batch.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.RefundTypeAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.RefundNotificationAgg
{
    public class RefundNotification : Entity
    {
        /// <summary>
        /// The database assigns this number on insert, so the value in memory stays 0 until the
        /// database supplies it.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int SerialNumber { get; set; }

        public Guid BranchId { get; set; }

        public Guid RefundTypeId { get; set; }

        public virtual RefundType RefundType { get; set; }

        public Guid CustomerId { get; set; }

        public Guid DebitCustomerAccountId { get; set; }

        public Guid CreditCustomerAccountId { get; set; }

        public decimal Principal { get; set; }

        public decimal Interest { get; set; }

        public string Remarks { get; set; }

        public byte Status { get; set; }

        public string ApprovalRemarks { get; set; }

        public string ApprovedBy { get; set; }

        public DateTime? ApprovedDate { get; set; }

        public string AuditRemarks { get; set; }

        public string AuditedBy { get; set; }

        public DateTime? AuditedDate { get; set; }

        public string InvalidationRemarks { get; set; }

        public string InvalidatedBy { get; set; }

        public DateTime? InvalidatedDate { get; set; }

        public string SettlementRemarks { get; set; }

        public string SettledBy { get; set; }

        public DateTime? SettledDate { get; set; }

        /// <summary>
        /// StatusSpec in RefundNotificationSpecifications drops rows with this flag set unless
        /// includeBatchStatus is true.
        /// </summary>
        public bool IsBatched { get; set; }

        public int BatchNumber { get; set; }

        public string BatchedBy { get; set; }
    }
}
