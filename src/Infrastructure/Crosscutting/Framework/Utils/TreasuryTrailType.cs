/*
 * Eight kinds of treasury trail entry, valued one to eight, covering CS branch substitution and
 * its withdrawal, check-out to a teller, check-in to treasury and inventory transfer. The closure,
 * variance and petty cash check-outs differ from the plain one only by a parenthesised qualifier
 * in their Description.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum TreasuryTrailType
    {
        [Description("Substitution Of CS Branch")]
        SubstitutionOfCSBranch = 1,

        [Description("Withdrawal For Substitution Of CS Branch")]
        WithdrawalForSubstitutionOfCSBranch = 2,

        [Description("Check Out To Teller")]
        CheckOutToTeller = 3,

        [Description("Check In To Treasury")]
        CheckInToTreasury = 4,

        [Description("Check Out To Teller (Closure)")]
        CheckOutToTellerClosure = 5,

        [Description("Check Out To Teller (Variance)")]
        CheckOutToTellerVariance = 6,

        [Description("Treasury Inventory Transfer")]
        TreasuryInventoryTransfer = 7,

        [Description("Check Out To Teller (Petty Cash)")]
        CheckOutToTellerPettyCash = 8
    }
}
