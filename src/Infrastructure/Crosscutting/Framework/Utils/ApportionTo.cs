using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    /// <summary>
    /// Where a part of a payment goes: a customer's account, or a GL account of the institution.
    /// </summary>
    public enum ApportionTo
    {
        [Description("Customer Account")]
        CustomerAccount = 1,

        [Description("Institutional General Ledger Account")]
        InstitutionalGeneralLedgerAccount = 2,

        [Description("Internal Account")]
        InternalAccount = 3
    }
}
