/*
 * Whether a bank-to-mobile payload is a request or a response.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum BankToMobilePayloadType
    {
        [Description("Request")]
        Request = 1,

        [Description("Response")]
        Response = 2
    }
}
