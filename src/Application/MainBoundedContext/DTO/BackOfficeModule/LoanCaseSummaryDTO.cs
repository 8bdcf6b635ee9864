/*
 * Reduced view of a loan case that keeps only the approved and top-up amounts, the disbursement
 * date and the rate, term, frequency, grace, rounding and rebase settings. Its member names match
 * the corresponding LoanCaseDTO members, and DisbursedDate stays nullable as it is there.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class LoanCaseSummaryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public decimal ApprovedAmount { get; set; }

        public decimal AuditTopUpAmount { get; set; }

        public DateTime? DisbursedDate { get; set; }

        public double LoanInterestAnnualPercentageRate { get; set; }

        public int LoanInterestCalculationMode { get; set; }

        public int LoanRegistrationTermInMonths { get; set; }

        public int LoanRegistrationPaymentFrequencyPerYear { get; set; }

        public int LoanRegistrationGracePeriod { get; set; }

        public int LoanRegistrationRoundingType { get; set; }

        public bool LoanRegistrationRebasePaymentDueDate { get; set; }
    }
}
