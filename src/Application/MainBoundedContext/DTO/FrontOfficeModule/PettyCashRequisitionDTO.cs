/*
 * Carries a petty cash requisition raised against a petty cashier, with one computed serial
 * number.
 */
using System;

namespace Application.MainBoundedContext.DTO.FrontOfficeModule
{
    public class PettyCashRequisitionDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public int SequentialId { get; set; }

        public string PaddedSerialNumber
        {
            // D6 pads SequentialId to six digits, so 42 reads 000042; VoucherNumber has no padded
            // form here, unlike in PettyCashRequestDTO.
            get { return SequentialId.ToString("D6"); }
        }

        public Guid PettyCashierId { get; set; }

        public decimal Amount { get; set; }

        public string PrimaryDescription { get; set; }

        public string SecondaryDescription { get; set; }

        public string Reference { get; set; }

        public int Status { get; set; }

        public short VoucherNumber { get; set; }

        public string DocumentReferenceNumber { get; set; }

        public string AuthorizationRemarks { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
