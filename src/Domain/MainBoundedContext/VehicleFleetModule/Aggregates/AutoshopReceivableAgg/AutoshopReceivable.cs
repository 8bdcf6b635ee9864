/*
 * A receivable header with its branch, posting period, customer account, optional cost centre,
 * voucher number, remarks and value date. PaddedVoucherNumber derives a fixed-width display form
 * of the voucher number.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.VehicleFleetModule.Aggregates.AutoshopReceivableAgg
{
    public class AutoshopReceivable : Entity
    {
        public Guid BranchId { get; set; }

        public Guid PostingPeriodId { get; set; }

        public Guid CustomerAccountId { get; set; }

        public Guid? CostCenterId { get; set; }

        public int VoucherNumber { get; set; }

        public string PaddedVoucherNumber
        {
            // Zeros are added on the left up to six characters: 42 gives "000042" and 0 gives
            // "000000". Longer numbers are not cut, so 1234567 stays "1234567".
            get { return VoucherNumber.ToString().PadLeft(6, '0'); }
        }

        public string Remarks { get; set; }

        public DateTime? ValueDate { get; set; }
    }
}
