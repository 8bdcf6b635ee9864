/*
 * Carries one accrued interest batch between layers: its identifiers, the customer account balance
 * spool it draws on, month, reference, priority, value date, status, and audit and authorization
 * trail. It also has two read-only properties formatted from stored fields.
 */
using System;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class AccruedInterestBatchDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public int SequentialId { get; set; }

        public string PaddedBatchNumber
        {
            // Left-pads the sequential id with zeros to seven characters, e.g. 42 becomes
            // "0000042"; a number of seven digits or more is left as it is, so 12345678 stays
            // "12345678".
            get { return string.Format("{0}", SequentialId).PadLeft(7, '0'); }
        }

        public Guid BranchId { get; set; }

        public Guid CustomerAccountBalanceSpoolId { get; set; }

        public string CustomerAccountBalanceSpoolReference { get; set; }

        public string CustomerAccountBalanceSpoolStatisticDescription { get; set; }

        public string CustomerAccountBalanceSpoolDateFilterDescription { get; set; }

        public Guid CustomerAccountBalanceSpoolPostingPeriodId { get; set; }

        public DateTime CustomerAccountBalanceSpoolPostingPeriodDurationEndDate { get; set; }

        public int Month { get; set; }

        public string MonthDescription
        {
            // Casts the stored int to the Month enum and returns its description through
            // EnumHelper.
            get { return EnumHelper.GetDescription((Month)Month); }
        }

        public string Reference { get; set; }

        public int Priority { get; set; }

        public DateTime? ValueDate { get; set; }

        public bool IgnoreNegativeYield { get; set; }

        public int Status { get; set; }

        public string AuditRemarks { get; set; }

        public string AuditedBy { get; set; }

        public DateTime? AuditedDate { get; set; }

        public string AuthorizationRemarks { get; set; }

        public string AuthorizedBy { get; set; }

        public DateTime? AuthorizedDate { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
