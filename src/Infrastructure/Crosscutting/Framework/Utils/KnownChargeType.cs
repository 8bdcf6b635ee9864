/*
 * Loan product charge types numbered 1 to 5; the default 0 names none.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum KnownChargeType
    {
        [Description("Attached Loan Product Administration Fee")]
        AttachedLoanProductAdministrationFee = 1,

        /// <summary>
        /// GetDescription returns "Attached Loan Product Top-up Administration Fee" for 2, so the
        /// display text differs from the name.
        /// </summary>
        [Description("Attached Loan Product Top-up Administration Fee")]
        AttachedLoanProductTopAdministrationFee = 2,

        [Description("Loan Product Deductibles Fee")]
        LoanProductDeductiblesFee = 3,

        [Description("Loan Product Loan Loading")]
        LoanProductLoanLoading = 4,

        [Description("Loan Product Service Fee Charge")]
        LoanProductServiceFeeCharge = 5
    }
}
