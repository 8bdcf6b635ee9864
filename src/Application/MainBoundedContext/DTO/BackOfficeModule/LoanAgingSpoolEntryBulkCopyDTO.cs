/*
 * Flat row for one aging spool entry with only ids, a byte status and audit fields; unlike its
 * siblings it does not derive from BindingModelBase.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class LoanAgingSpoolEntryBulkCopyDTO
    {
        public Guid Id { get; set; }

        public Guid LoanAgingSpoolId { get; set; }

        public Guid CustomerAccountId { get; set; }

        public byte Status { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
