/*
 * Flat row for one customer account's entry in a balance spool: a decimal per calendar month, a
 * byte status, and no BindingModelBase parent.
 */
using System;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class CustomerAccountBalanceSpoolEntryBulkCopyDTO
    {
        public Guid Id { get; set; }

        public Guid CustomerAccountBalanceSpoolId { get; set; }

        public Guid CustomerAccountId { get; set; }

        public byte Status { get; set; }

        /// <summary>
        /// Twelve fixed month fields rather than a collection; an unset month reads as 0, the same
        /// as a zero balance.
        /// </summary>
        public decimal January { get; set; }

        public decimal February { get; set; }

        public decimal March { get; set; }

        public decimal April { get; set; }

        public decimal May { get; set; }

        public decimal June { get; set; }

        public decimal July { get; set; }

        public decimal August { get; set; }

        public decimal September { get; set; }

        public decimal October { get; set; }

        public decimal November { get; set; }

        public decimal December { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
