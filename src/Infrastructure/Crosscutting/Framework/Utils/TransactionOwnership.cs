/*
 * Four parties a transaction can belong to: customer, institution, creditee or refund batch, each
 * labelled by a Description attribute.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum TransactionOwnership
    {
        [Description("Customer")]
        Customer = 1,

        [Description("Institution")]
        Institution = 2,

        [Description("Creditee")]
        Creditee = 3,

        [Description("Refund Batch")]
        RefundBatch = 4
    }
}
