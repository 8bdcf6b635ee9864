/*
 * Describes one discrepancy within a bank reconciliation period: an adjustment type, amount, value
 * date, remarks and an int status.
 */
using System;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class BankReconciliationDiscrepancyDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid BankReconciliationPeriodId { get; set; }

        /// <summary>
        /// Kept as a raw int; unlike BankReconciliationEntryDTO, this class derives no description
        /// from it.
        /// </summary>
        public int AdjustmentType { get; set; }

        public decimal Amount { get; set; }

        public DateTime ValueDate { get; set; }

        public string Remarks { get; set; }

        public int Status { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
