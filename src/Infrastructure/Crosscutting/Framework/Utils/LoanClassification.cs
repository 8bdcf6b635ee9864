/*
 * Loan risk grades, rising from Regular (1) to Loss (5) in listed order, each labeled by its
 * Description.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum LoanClassification
    {
        [Description("Regular")]
        Regular = 1,

        [Description("Watch")]
        Watch = 2,

        [Description("Substandard")]
        Substandard = 3,

        [Description("Doubtful")]
        Doubtful = 4,

        [Description("Loss")]
        Loss = 5
    }
}
