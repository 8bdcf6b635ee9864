/*
 * Holds one adjustment against a bank reconciliation period, linked by BankReconciliationPeriodId,
 * with its type, amount, value date, remarks and a status stored as a byte.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.BankReconciliationDiscrepancyAgg
{
    public class BankReconciliationDiscrepancy : Entity
    {
        public Guid BankReconciliationPeriodId { get; set; }

        public int AdjustmentType { get; set; }

        public decimal Amount { get; set; }

        public DateTime ValueDate { get; set; }

        public string Remarks { get; set; }

        public byte Status { get; set; }
    }
}
