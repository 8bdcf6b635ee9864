using System;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class CustomerAccountBalanceSpoolEntryBulkCopyDTO
    {
        public Guid Id { get; set; }

        public Guid CustomerAccountBalanceSpoolId { get; set; }

        public Guid CustomerAccountId { get; set; }

        public byte Status { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
