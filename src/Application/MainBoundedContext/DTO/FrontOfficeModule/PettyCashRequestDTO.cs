/*
 * Carries a petty cash request with three computed, zero-padded display numbers built from its
 * integer fields.
 */
using System;

namespace Application.MainBoundedContext.DTO.FrontOfficeModule
{
    public class PettyCashRequestDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public int SequentialId { get; set; }

        /// <summary>
        /// D6 gives at least six digits: SequentialId 42 reads 000042, and larger numbers are never
        /// cut.
        /// </summary>
        public string PaddedSerialNumber
        {
            get { return SequentialId.ToString("D6"); }
        }

        public Guid BranchId { get; set; }

        public int BranchCode { get; set; }

        /// <summary>
        /// D3: BranchCode 5 reads 005, and 1234 stays 1234.
        /// </summary>
        public string PaddedBranchCode
        {
            get { return BranchCode.ToString("D3"); }
        }

        public Guid ChartOfAccountId { get; set; }

        public decimal Amount { get; set; }

        public string PrimaryDescription { get; set; }

        public string SecondaryDescription { get; set; }

        public string Reference { get; set; }

        public int Status { get; set; }

        public short VoucherNumber { get; set; }

        /// <summary>
        /// VoucherNumber is a short, so its largest value, 32767, reads 032767.
        /// </summary>
        public string PaddedVoucherNumber
        {
            get { return VoucherNumber.ToString("D6"); }
        }

        public string DocumentReferenceNumber { get; set; }

        public string AuthorizationRemarks { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
