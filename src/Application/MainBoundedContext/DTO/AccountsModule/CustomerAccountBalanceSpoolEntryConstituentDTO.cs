/*
 * One day's balance within a balance spool entry, keyed by Month and Day ints. Balance is
 * nullable, so a missing balance stays distinct from zero.
 */
using System;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class CustomerAccountBalanceSpoolEntryConstituentDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid CustomerAccountBalanceSpoolEntryId { get; set; }

        public int Month { get; set; }

        public int Day { get; set; }

        public decimal? Balance { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
