/*
 * Holds a teller's request for cash from a treasury: the branch and teller that raise it, the
 * denomination breakdown, descriptions and reference, plus the status, variance, voucher and
 * authorization and posting fields.
 */
using System;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.BranchAgg;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.TellerAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.TellerCashRequisitionAgg
{
    public class TellerCashRequisition : Entity
    {
        public Guid BranchId { get; set; }

        /// <summary>
        /// Navigation to the branch named by BranchId; TellerId and Teller are paired the same way.
        /// </summary>
        public virtual Branch Branch { get; set; }

        public Guid TellerId { get; set; }

        public virtual Teller Teller { get; set; }

        public Guid TreasuryId { get; set; }

        public string PrimaryDescription { get; set; }

        public string SecondaryDescription { get; set; }

        public string Reference { get; set; }

        public virtual Denomination Denomination { get; set; }

        /// <summary>
        /// Status is stored as a byte, and the specifications compare it against an int status
        /// argument.
        /// </summary>
        public byte Status { get; set; }

        public decimal Variance { get; set; }

        public short VoucherNumber { get; set; }

        public string DocumentReferenceNumber { get; set; }

        public string AuthorizationRemarks { get; set; }

        public string AuthorizedBy { get; set; }

        public DateTime? AuthorizedDate { get; set; }

        public string PostedBy { get; set; }

        public DateTime? PostedDate { get; set; }
    }
}
