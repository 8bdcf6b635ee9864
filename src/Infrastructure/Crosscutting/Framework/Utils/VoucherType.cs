/*
 * A single voucher type, transfer, valued one with a Description label.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum VoucherType
    {
        [Description("Transfer")]
        Transfer = 1
    }
}
