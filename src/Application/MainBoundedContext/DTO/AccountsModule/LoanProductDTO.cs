using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class LoanProductDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid ChartOfAccountId { get; set; }

        public int Code { get; set; }

        public Guid InterestReceivableChartOfAccountId { get; set; }

        public decimal LoanInterestAnnualPercentageRate { get; set; }

        public int LoanInterestCalculationMode { get; set; }

        public decimal LoanRegistrationMinimumInterestAmount { get; set; }

        public int LoanRegistrationPaymentFrequencyPerYear { get; set; }

        public bool LoanRegistrationRebasePaymentDueDate { get; set; }

        public int LoanRegistrationRoundingType { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        public string Description { get; set; }

        public int ChartOfAccountAccountCode { get; set; }

        public string ChartOfAccountAccountName { get; set; }

        public Guid InterestReceivedChartOfAccountId { get; set; }

        public Guid InterestChargedChartOfAccountId { get; set; }

        public Guid? PenaltyReceivableChartOfAccountId { get; set; }

        public int LoanRegistrationTermInMonths { get; set; }

        public int LoanRegistrationGracePeriod { get; set; }

        public bool LoanRegistrationRejectIfMemberHasBalance { get; set; }

        public bool IsLocked { get; set; }

        public int ChartOfAccountAccountType { get; set; }

        public int InterestChargedChartOfAccountAccountCode { get; set; }

        public string InterestChargedChartOfAccountAccountName { get; set; }

        public int InterestChargedChartOfAccountAccountType { get; set; }

        public int InterestReceivableChartOfAccountAccountCode { get; set; }

        public string InterestReceivableChartOfAccountAccountName { get; set; }

        public int InterestReceivableChartOfAccountAccountType { get; set; }

        public int InterestReceivedChartOfAccountAccountCode { get; set; }

        public string InterestReceivedChartOfAccountAccountName { get; set; }

        public int InterestReceivedChartOfAccountAccountType { get; set; }

        public decimal LoanRegistrationInvestmentsMultiplier { get; set; }

        public int LoanRegistrationLoanProductSection { get; set; }

        public int LoanRegistrationMaximumGuarantees { get; set; }

        public bool LoanRegistrationMicrocredit { get; set; }

        public int LoanRegistrationMinimumGuarantors { get; set; }

        public int LoanRegistrationStandingOrderTrigger { get; set; }
    }
}
