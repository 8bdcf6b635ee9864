/*
 * Describes one savings product: its code and description, its ledger account flattened into
 * ChartOfAccount-prefixed fields, optional interest accounts, balance limits, yield and flags.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class SavingsProductDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        public int Code { get; set; }

        public string Description { get; set; }

        public Guid ChartOfAccountId { get; set; }

        public int ChartOfAccountAccountCode { get; set; }

        public string ChartOfAccountAccountName { get; set; }

        /// <summary>
        /// Both interest accounts are nullable Guids, so a product can leave either one unset.
        /// </summary>
        public Guid? InterestPayableChartOfAccountId { get; set; }

        public Guid? InterestExpenseChartOfAccountId { get; set; }

        /// <summary>
        /// The operating, minimum and maximum balances are independent decimals. Nothing here
        /// enforces their order, so a minimum above the maximum is accepted.
        /// </summary>
        public decimal OperatingBalance { get; set; }

        public decimal MinimumBalance { get; set; }

        public decimal MaximumBalance { get; set; }

        public decimal AnnualPercentageYield { get; set; }

        public bool IsDefault { get; set; }

        public bool IsLocked { get; set; }

        public bool PermitMultipleCustomerAccounts { get; set; }

        public string BillReferenceNumber { get; set; }

        public int ChartOfAccountAccountType { get; set; }
    }
}
