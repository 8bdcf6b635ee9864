/*
 * Carries an overdraft limit set on one customer account, with the customer's name for display,
 * remarks, a record status code and who created it and when.
 */
using System;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class CustomerAccountOverdraftProtectionDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid CustomerAccountId { get; set; }

        public string CustomerAccountCustomerFullName { get; set; }

        public decimal OverdraftLimit { get; set; }

        public string Remarks { get; set; }

        public int RecordStatus { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
