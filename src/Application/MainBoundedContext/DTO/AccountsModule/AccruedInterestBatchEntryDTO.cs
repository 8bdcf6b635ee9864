/*
 * Holds one customer account's Yield within an accrued interest batch, with the batch's month,
 * value date and priority flattened onto the entry next to its status and exception message.
 */
using System;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class AccruedInterestBatchEntryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid AccruedInterestBatchId { get; set; }

        public int AccruedInterestBatchMonth { get; set; }

        /// <summary>
        /// Nullable, unlike CreatedDate, so an entry can carry no batch value date.
        /// </summary>
        public DateTime? AccruedInterestBatchValueDate { get; set; }

        public int AccruedInterestBatchPriority { get; set; }

        public Guid CustomerAccountId { get; set; }

        public decimal Yield { get; set; }

        public int Status { get; set; }

        public string ExceptionMessage { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
