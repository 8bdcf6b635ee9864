/*
 * Describes one credit batch entry for a customer account, with principal, interest, enum-typed
 * batch and entry statuses, and the target product of the account type. It is not derived from
 * BindingModelBase.
 */
using System;
using System.Collections.Generic;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class CreditBatchEntryDTO
    {
        public Guid Id { get; set; }

        public Guid CreditBatchId { get; set; }

        public CreditBatchStatus CreditBatchStatus { get; set; }

        public Guid CustomerAccountId { get; set; }

        public Guid CustomerAccountCustomerAccountTypeTargetProductId { get; set; }

        public decimal Principal { get; set; }

        public decimal Interest { get; set; }

        public EntryStatus Status { get; set; }

        /// <summary>
        /// Computed on each read as Principal + Interest, so 100 and 15 give 115; it has no setter.
        /// </summary>
        public decimal TotalValue
        {
            get { return Principal + Interest; }
        }

        public DateTime CreatedDate { get; set; }

        public string CustomerAccountCustomerAccountTypeTargetProductDescription { get; set; }
    }
}
