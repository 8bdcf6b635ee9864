/*
 * Ways a loanee's income is assessed: from a credit batch (1) or a predefined cross foot (2).
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum LoaneeIncomeAssessmentMode
    {
        [Description("Credit Batch")]
        CreditBatch = 1,

        [Description("Predefined Cross Foot")]
        PredefinedCrossFoot = 2
    }
}
