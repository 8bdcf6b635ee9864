/*
 * Describes one bank reconciliation period over a chart of account, with its duration, bank
 * branch, account number and balance, status and authorization details. Periods can form a tree
 * through ParentId, Parent and Children.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class BankReconciliationPeriodDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        /// <summary>
        /// A null ParentId marks a period with no parent. Parent and Children are separate object
        /// links, so nothing here keeps them in step with ParentId or Depth.
        /// </summary>
        public Guid? ParentId { get; set; }

        public BankReconciliationPeriodDTO Parent { get; set; }

        public List<BankReconciliationPeriodDTO> Children { get; set; }

        public Guid ChartOfAccountId { get; set; }

        public int ChartOfAccountAccountType { get; set; }

        public int ChartOfAccountAccountCode { get; set; }

        public string ChartOfAccountAccountName { get; set; }

        public DateTime DurationStartDate { get; set; }

        public DateTime DurationEndDate { get; set; }

        public string BankBranchName { get; set; }

        public string BankAccountNumber { get; set; }

        public decimal BankAccountBalance { get; set; }

        public string Remarks { get; set; }

        public int Status { get; set; }

        public int Depth { get; set; }

        public string AuthorizedBy { get; set; }

        public string AuthorizationRemarks { get; set; }

        public DateTime? AuthorizedDate { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
