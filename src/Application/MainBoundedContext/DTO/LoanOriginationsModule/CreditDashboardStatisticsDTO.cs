/*
 * Credit dashboard totals for three stages, applied, approved and disbursed, each as an int count
 * of loans and a decimal amount.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.LoanOriginationsModule
{
    public class CreditDashboardStatisticsDTO
    {
        public int LoanApplications { get; set; }

        public decimal AmountApplied { get; set; }

        public int ApprovedLoans { get; set; }

        public decimal AmountApproved { get; set; }

        public int DisbursedLoans { get; set; }

        public decimal AmountDisbursed { get; set; }
    }
}
