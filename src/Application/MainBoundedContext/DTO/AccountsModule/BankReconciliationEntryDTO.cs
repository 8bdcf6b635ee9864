/*
 * Links a journal entry to a bank reconciliation period, flattening the entry's chart of account,
 * amount, value date, posting period and branch, and derives a readable adjustment type from the
 * stored int.
 */
using System;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class BankReconciliationEntryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid BankReconciliationPeriodId { get; set; }

        public Guid JournalEntryId { get; set; }

        public Guid? JournalEntryChartOfAccountId { get; set; }

        public decimal JournalEntryAmount { get; set; }

        public DateTime? JournalEntryValueDate { get; set; }

        public Guid? JournalEntryJournalPostingPeriodId { get; set; }

        public Guid? JournalEntryJournalBranchId { get; set; }

        public int AdjustmentType { get; set; }

        /// <summary>
        /// Read-only: each read casts AdjustmentType to BankReconciliationAdjustmentType and passes
        /// it to EnumHelper.GetDescription. An int with no matching enum member still casts without
        /// error, because C# enum casts are unchecked.
        /// </summary>
        public string AdjustmentTypeDescription
        {
            get { return EnumHelper.GetDescription((BankReconciliationAdjustmentType)AdjustmentType); }
        }

        public int ModuleNavigationItemCode { get; set; }

        public string Remarks { get; set; }

        public int Status { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
