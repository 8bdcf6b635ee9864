/*
 * A flat general ledger entry row with no base class or validation: ledger, branch, a chart of
 * account and its contra, descriptions, amount, value date, status byte and creation stamp.
 */
using System;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class GeneralLedgerEntryBulkCopyDTO
    {
        public Guid Id { get; set; }

        public Guid GeneralLedgerId { get; set; }

        public Guid BranchId { get; set; }

        public Guid ChartOfAccountId { get; set; }

        public Guid ContraChartOfAccountId { get; set; }

        /// <summary>
        /// Customer account and cost center, each with its contra, are nullable, so an entry may
        /// carry none of them.
        /// </summary>
        public Guid? CustomerAccountId { get; set; }

        public Guid? ContraCustomerAccountId { get; set; }

        public Guid? CostCenterId { get; set; }

        public Guid? ContraCostCenterId { get; set; }

        public string PrimaryDescription { get; set; }

        public string SecondaryDescription { get; set; }

        public string Reference { get; set; }

        public decimal Amount { get; set; }

        public DateTime ValueDate { get; set; }

        public byte Status { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
