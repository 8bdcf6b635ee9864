/*
 * Treasury management request screens a module can navigate to, numbered 1 to 7; each Description
 * drops the shared TreasuryManagementRequest prefix to give the shown label.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum ModuleNavigationItem
    {
        [Description("Deposit Pay-Out Of Substituted CS Branch")]
        TreasuryManagementRequestDepositPayOutOfSubstitutedCSBranch = 1,

        [Description("Withdrawal For Substitution Of CS Branch")]
        TreasuryManagementRequestWithdrawalForSubstitutionOfCSBranch = 2,

        [Description("Check Out Cash To Teller")]
        TreasuryManagementRequestCheckOutCashToTeller = 3,

        [Description("Check In Cash To Treasury")]
        TreasuryManagementRequestCheckInCashToTreasury = 4,

        /// <summary>
        /// The two teller check-outs differ by reason, Closure (5) and Imbalance (6), and each
        /// label shows that reason in parentheses.
        /// </summary>
        [Description("Check Out Teller (Closure)")]
        TreasuryManagementRequestCheckOutTellerClosure = 5,

        [Description("Check Out Teller (Imbalance)")]
        TreasuryManagementRequestCheckOutTellerImbalance = 6,

        [Description("Treasury Inventory Transfer")]
        TreasuryManagementRequestTreasuryInventoryTransfer = 7
    }
}
