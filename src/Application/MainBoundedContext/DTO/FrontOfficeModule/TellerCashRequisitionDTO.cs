/*
 * Carries a teller's cash requisition against a treasury, with one value per denomination, a
 * stored Variance and four computed zero-padded numbers.
 */
using System;

namespace Application.MainBoundedContext.DTO.FrontOfficeModule
{
    public class TellerCashRequisitionDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public int SequentialId { get; set; }

        public string PaddedSerialNumber
        {
            // D6: SequentialId 42 reads 000042, and longer values are kept whole.
            get { return SequentialId.ToString("D6"); }
        }

        public Guid BranchId { get; set; }

        public int BranchCode { get; set; }

        public string PaddedBranchCode
        {
            // D3 pads this and TellerCode below the same way: 7 reads 007, and 1234 stays 1234.
            get { return BranchCode.ToString("D3"); }
        }

        public Guid TellerId { get; set; }

        public int TellerCode { get; set; }

        public string PaddedTellerCode
        {
            get { return TellerCode.ToString("D3"); }
        }

        public Guid TreasuryId { get; set; }

        public string PrimaryDescription { get; set; }

        public string SecondaryDescription { get; set; }

        public string Reference { get; set; }

        /// <summary>
        /// Each denomination holds its own decimal value; nothing in this class adds them up, and
        /// Variance is stored as given rather than derived from them.
        /// </summary>
        public decimal DenominationOneThousandValue { get; set; }

        public decimal DenominationFiveHundredValue { get; set; }

        public decimal DenominationTwoHundredValue { get; set; }

        public decimal DenominationOneHundredValue { get; set; }

        public decimal DenominationFiftyValue { get; set; }

        public decimal DenominationFourtyValue { get; set; }

        public decimal DenominationTwentyValue { get; set; }

        public decimal DenominationTenValue { get; set; }

        public decimal DenominationFiveValue { get; set; }

        public decimal DenominationOneValue { get; set; }

        public decimal DenominationFiftyCentValue { get; set; }

        public int Status { get; set; }

        public decimal Variance { get; set; }

        public short VoucherNumber { get; set; }

        public string PaddedVoucherNumber
        {
            // VoucherNumber is a short, so its largest value, 32767, reads 032767.
            get { return VoucherNumber.ToString("D6"); }
        }

        public string DocumentReferenceNumber { get; set; }

        public string AuthorizationRemarks { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
