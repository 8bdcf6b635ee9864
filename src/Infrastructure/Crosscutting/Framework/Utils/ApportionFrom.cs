/*
 * Sources a part of a payment can be taken from: a customer account or an internal account.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum ApportionFrom
    {
        [Description("Customer Account")]
        CustomerAccount = 1,

        [Description("Internal Account")]
        InternalAccount = 2
    }
}
