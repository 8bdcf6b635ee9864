/*
 * Reference document types; only PaymentVoucher (1) is defined.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum ReferenceDocumentTypeEnum
    {
        [Description("Payment Voucher")]
        PaymentVoucher = 1
    }
}
