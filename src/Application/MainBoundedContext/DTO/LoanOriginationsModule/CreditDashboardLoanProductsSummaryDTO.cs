/*
 * One credit dashboard row per loan product: its id and description, the count of loan
 * applications, and the amount applied.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.LoanOriginationsModule
{
    public class CreditDashboardLoanProductsSummaryDTO
    {
        public Guid LoanProductId { get; set; }

        public string LoanProductDescription { get; set; }

        public int LoanApplications { get; set; }

        public decimal AmountApplied { get; set; }
    }
}
