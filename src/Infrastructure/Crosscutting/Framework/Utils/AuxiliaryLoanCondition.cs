/*
 * Conditions that an auxiliary loan can be tied to, numbered 1 to 8, with no zero member.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum AuxiliaryLoanCondition
    {
        /// <summary>
        /// The member names match their Description texts word for word.
        /// </summary>
        [Description("Target Loan Required Balance Greater Than Zero")]
        TargetLoanRequiredBalanceGreaterThanZero = 1,

        [Description("Conditional Lending")]
        ConditionalLending = 2,

        [Description("Attached Dividends Balance")]
        AttachedDividendsBalance = 3,

        [Description("Fixed Deposits Balance")]
        FixedDepositsBalance = 4,

        /// <summary>
        /// The last four members name loan case thresholds at the granted, processing, appraised
        /// and audit stages.
        /// </summary>
        [Description("Loan Case Granted Threshold")]
        LoanCaseGrantedThreshold = 5,

        [Description("Loan Case Processing Threshold")]
        LoanCaseProcessingThreshold = 6,

        [Description("Loan Case Appraised Threshold")]
        LoanCaseAppraisedThreshold = 7,

        [Description("Loan Case Audit Threshold")]
        LoanCaseAuditThreshold = 8
    }
}
