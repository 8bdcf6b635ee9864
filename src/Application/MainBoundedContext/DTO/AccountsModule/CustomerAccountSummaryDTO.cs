/*
 * A smaller view of a customer account than the full account DTO, with its ids, product codes and
 * description, customer name, book and available balances, status and sequence number.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class CustomerAccountSummaryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid CustomerId { get; set; }

        /// <summary>
        /// LoanCaseId may be null, so check it before use; the other Guids here read Guid.Empty
        /// when unset.
        /// </summary>
        public Guid? LoanCaseId { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        public Guid BranchId { get; set; }

        public int CustomerAccountTypeProductCode { get; set; }

        public Guid CustomerAccountTypeTargetProductId { get; set; }

        public int CustomerAccountTypeTargetProductCode { get; set; }

        public string CustomerAccountTypeTargetProductDescription { get; set; }

        public string CustomerFullName { get; set; }

        public decimal BookBalance { get; set; }

        public decimal AvailableBalance { get; set; }

        public int Status { get; set; }

        public int CustomerAccountTypeSequenceNumber { get; set; }
    }
}
