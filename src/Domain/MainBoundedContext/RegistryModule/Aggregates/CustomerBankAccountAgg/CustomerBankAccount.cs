/*
 * Holds one bank account of a customer: the owning CustomerId, the BankBranchId, the account
 * number and remarks.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerBankAccountAgg
{
    public class CustomerBankAccount : Entity
    {
        public Guid CustomerId { get; set; }

        public Guid BankBranchId { get; set; }

        public string AccountNumber { get; set; }

        public string Remarks { get; set; }
    }
}
