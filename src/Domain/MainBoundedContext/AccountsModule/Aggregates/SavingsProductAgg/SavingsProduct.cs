/*
 * Describes a savings product: code, description, a required chart-of-account link and two
 * optional interest accounts, balance limits, annual yield, a default flag, whether multiple
 * customer accounts are permitted, and a bill reference number.
 */
using System;
using Domain.Seedwork;
using Domain.MainBoundedContext.AccountsModule.Aggregates.ChartOfAccountAgg;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.SavingsProductAgg
{
    public class SavingsProduct : Entity
    {
        public int Code { get; set; }

        public string Description { get; set; }

        public Guid ChartOfAccountId { get; set; }

        public virtual ChartOfAccount ChartOfAccount { get; set; }

        public Guid? InterestPayableChartOfAccountId { get; set; }

        public Guid? InterestExpenseChartOfAccountId { get; set; }

        public decimal OperatingBalance { get; set; }

        public decimal MinimumBalance { get; set; }

        public decimal MaximumBalance { get; set; }

        public decimal AnnualPercentageYield { get; set; }

        public bool IsDefault { get; set; }

        public bool PermitMultipleCustomerAccounts { get; set; }

        public string BillReferenceNumber { get; set; }

        /// <summary>
        /// IsLocked has a public setter here, so it is not limited to Lock and UnLock.
        /// </summary>
        public bool IsLocked { get; set; }
    }
}
