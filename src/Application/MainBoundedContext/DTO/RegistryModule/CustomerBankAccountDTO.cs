/*
 * Records a bank account held by a customer: the bank branch id, the account number as a string,
 * remarks and audit fields.
 */
using System;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class CustomerBankAccountDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid CustomerId { get; set; }

        public Guid BankBranchId { get; set; }

        public string AccountNumber { get; set; }

        public string Remarks { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
