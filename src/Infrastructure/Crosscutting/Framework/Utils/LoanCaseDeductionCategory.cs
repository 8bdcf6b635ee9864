/*
 * Categories of deduction taken from a loan case, numbered 1 to 10, each with display text from
 * its Description attribute.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum LoanCaseDeductionCategory
    {
        [Description("Principal Loan Tariffs")]
        PrincipalLoanTariffs = 1,

        [Description("Service Fee Tariffs")]
        ServiceFeeTariffs = 2,

        [Description("Interest Paid Up Front")]
        InterestPaidUpFront = 3,

        /// <summary>
        /// Members 4 to 8 share the Attached prefix and sit together, from AttachedPrincipal
        /// through AttachedTopTariffs.
        /// </summary>
        [Description("Attached Principal")]
        AttachedPrincipal = 4,

        [Description("Attached Interest")]
        AttachedInterest = 5,

        [Description("Attached Penalties")]
        AttachedPenalties = 6,

        [Description("Attached Tariffs")]
        AttachedTariffs = 7,

        [Description("Attached Top Tariffs")]
        AttachedTopTariffs = 8,

        [Description("Deductible Account")]
        DeductibleAccount = 9,

        [Description("Tariffs")]
        Tariffs = 10
    }
}
