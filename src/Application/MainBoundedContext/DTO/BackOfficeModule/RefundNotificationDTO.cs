/*
 * Carries a refund notification with flattened refund type details and several review steps, each
 * kept as remarks, user and nullable date. Derived members pad the serial number, total the
 * amounts and describe the status. ValidateAll checks that Principal and Interest are not
 * negative.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class RefundNotificationDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public int SerialNumber { get; set; }

        public string PaddedSerialNumber
        {
            // SerialNumber 7 gives "0000007".
            get { return string.Format("{0}", SerialNumber).PadLeft(7, '0'); }
        }

        public Guid BranchId { get; set; }

        public Guid RefundTypeId { get; set; }

        public string RefundTypeDescription { get; set; }

        public int RefundTypeTransactionOwnership { get; set; }

        public bool RefundTypeRecoverSundryArrearages { get; set; }

        public Guid CustomerId { get; set; }

        public Guid DebitCustomerAccountId { get; set; }

        public Guid CreditCustomerAccountId { get; set; }

        /// <summary>
        /// The range accepts 0, so a zero principal passes, while -1 is reported by ValidateAll.
        /// </summary>
        [Range(0, double.MaxValue)]
        public decimal Principal { get; set; }

        [Range(0, double.MaxValue)]
        public decimal Interest { get; set; }

        public decimal TotalValue
        {
            get { return Principal + Interest; }
        }

        public string Remarks { get; set; }

        public int Status { get; set; }

        public string StatusDescription
        {
            // Casts Status to RefundNotificationStatus and returns EnumHelper's description of it.
            get { return EnumHelper.GetDescription((RefundNotificationStatus)Status); }
        }

        public string ApprovalRemarks { get; set; }

        public string ApprovedBy { get; set; }

        public DateTime? ApprovedDate { get; set; }

        public string AuditRemarks { get; set; }

        public string AuditedBy { get; set; }

        public DateTime? AuditedDate { get; set; }

        /// <summary>
        /// Invalidation keeps only remarks, with no user or date.
        /// </summary>
        public string InvalidationRemarks { get; set; }

        public string SettlementRemarks { get; set; }

        public string SettledBy { get; set; }

        public DateTime? SettledDate { get; set; }

        /// <summary>
        /// IsBatched and BatchNumber are independent fields, and nothing here keeps them
        /// consistent.
        /// </summary>
        public bool IsBatched { get; set; }

        public int BatchNumber { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
