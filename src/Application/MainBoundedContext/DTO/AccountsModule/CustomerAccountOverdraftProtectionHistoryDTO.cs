/*
 * Records one overdraft limit for an overdraft protection, linked by its id, with remarks, a
 * record status code and creation details.
 */
using System;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class CustomerAccountOverdraftProtectionHistoryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid CustomerAccountOverdraftProtectionId { get; set; }

        public decimal OverdraftLimit { get; set; }

        public string Remarks { get; set; }

        public int RecordStatus { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
