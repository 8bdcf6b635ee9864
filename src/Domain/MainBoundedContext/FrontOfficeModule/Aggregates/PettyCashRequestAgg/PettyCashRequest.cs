/*
 * Records a branch's petty cash request against a ledger account: amount, descriptions, reference,
 * byte status, voucher and document numbers, and who authorized and paid it and when, with
 * nullable dates for those steps.
 */
using System;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.BranchAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.PettyCashRequestAgg
{
    public class PettyCashRequest : Entity
    {
        public Guid BranchId { get; set; }

        public virtual Branch Branch { get; set; }

        public Guid ChartOfAccountId { get; set; }

        public decimal Amount { get; set; }

        public string PrimaryDescription { get; set; }

        public string SecondaryDescription { get; set; }

        public string Reference { get; set; }

        /// <summary>
        /// Compared with the requested status by the petty cash request specifications.
        /// </summary>
        public byte Status { get; set; }

        public short VoucherNumber { get; set; }

        public string DocumentReferenceNumber { get; set; }

        public string AuthorizationRemarks { get; set; }

        public string AuthorizedBy { get; set; }

        public DateTime? AuthorizedDate { get; set; }

        public string PaidBy { get; set; }

        public DateTime? PaidDate { get; set; }
    }
}
