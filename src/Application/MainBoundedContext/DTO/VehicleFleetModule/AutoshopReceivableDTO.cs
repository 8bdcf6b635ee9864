/*
 * Carries the header of an autoshop receivable: branch, posting period, customer account, optional
 * cost center, voucher number and optional value date. PaddedVoucherNumber is a settable string
 * here and is not derived from VoucherNumber.
 */
using System;

namespace Application.MainBoundedContext.DTO.VehicleFleetModule
{
    public class AutoshopReceivableDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid BranchId { get; set; }

        public Guid PostingPeriodId { get; set; }

        public Guid CustomerAccountId { get; set; }

        public Guid? CostCenterId { get; set; }

        public int VoucherNumber { get; set; }

        public string PaddedVoucherNumber { get; set; }

        public string Remarks { get; set; }

        public DateTime? ValueDate { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
