/*
 * Holds deposit and withdrawal amounts, each with a separate count; amounts and counts are
 * independent stored values.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.FrontOfficeModule
{
    public class TellerDashboardStatisticsDTO
    {
        public decimal Deposits { get; set; }

        public int DepositsCount { get; set; }

        public decimal Withdrawals { get; set; }

        public int WithdrawalsCount { get; set; }
    }
}
