/*
 * Describes a loan product: its code and description, the chart-of-account links it posts to, and
 * its interest and registration settings. Each account link is a Guid id paired with a virtual
 * navigation property of the same base name, so the id and the navigation should point to the same
 * account. Only the penalty-receivable id is nullable, so a product may have no penalty account
 * while the other four account ids are required.
 */
using System;
using Domain.Seedwork;
using Domain.MainBoundedContext.AccountsModule.Aggregates.ChartOfAccountAgg;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.LoanProductAgg
{
    public class LoanProduct : Entity
    {
        public int Code { get; set; }

        public string Description { get; set; }

        public Guid ChartOfAccountId { get; set; }

        public virtual ChartOfAccount ChartOfAccount { get; set; }

        public Guid InterestReceivableChartOfAccountId { get; set; }

        public virtual ChartOfAccount InterestReceivableChartOfAccount { get; set; }

        public Guid InterestReceivedChartOfAccountId { get; set; }

        public virtual ChartOfAccount InterestReceivedChartOfAccount { get; set; }

        public Guid InterestChargedChartOfAccountId { get; set; }

        public virtual ChartOfAccount InterestChargedChartOfAccount { get; set; }

        public Guid? PenaltyReceivableChartOfAccountId { get; set; }

        public virtual ChartOfAccount PenaltyReceivableChartOfAccount { get; set; }

        public decimal LoanInterestAnnualPercentageRate { get; set; }

        public int LoanInterestCalculationMode { get; set; }

        public int LoanRegistrationTermInMonths { get; set; }

        public int LoanRegistrationGracePeriod { get; set; }

        public decimal LoanRegistrationMinimumInterestAmount { get; set; }

        public int LoanRegistrationPaymentFrequencyPerYear { get; set; }

        public bool LoanRegistrationRebasePaymentDueDate { get; set; }

        public int LoanRegistrationRoundingType { get; set; }

        public bool LoanRegistrationRejectIfMemberHasBalance { get; set; }

        public decimal LoanRegistrationInvestmentsMultiplier { get; set; }

        public int LoanRegistrationLoanProductSection { get; set; }

        public int LoanRegistrationMaximumGuarantees { get; set; }

        public bool LoanRegistrationMicrocredit { get; set; }

        public int LoanRegistrationMinimumGuarantors { get; set; }

        public int LoanRegistrationStandingOrderTrigger { get; set; }

        public bool EnableInteractiveGuarantorAlert { get; set; }

        /// <summary>
        /// IsLocked has a public setter here, unlike the entities that change it only through Lock
        /// and UnLock, so any caller can set it directly.
        /// </summary>
        public bool IsLocked { get; set; }
    }
}
