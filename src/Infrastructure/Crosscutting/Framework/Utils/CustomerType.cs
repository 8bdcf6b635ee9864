/*
 * Customer types numbered 0 to 9; Individual is 0, so an unset CustomerType reads as Individual.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum CustomerType
    {
        [Description("Individual")]
        Individual = 0,

        [Description("Partnership")]
        Partnership = 1,

        [Description("Corporation")]
        Corporation = 2,

        [Description("Non-Profit Organization")]
        NonProfitOrganization = 3,

        /// <summary>
        /// NonIndividual (4) and NonIndividualCustomer (7) are distinct numbers with similar texts,
        /// "Non-Individual" and "Non-Individual Customer".
        /// </summary>
        [Description("Non-Individual")]
        NonIndividual = 4,

        [Description("Orphan")]
        Orphan = 5,

        /// <summary>
        /// Values 6 to 9 split individual and non-individual by customer or non-customer, e.g. 8 is
        /// "Individual Non-Customer".
        /// </summary>
        [Description("Individual Customer")]
        IndividualCustomer = 6,

        [Description("Non-Individual Customer")]
        NonIndividualCustomer = 7,

        [Description("Individual Non-Customer")]
        IndividualNonCustomer = 8,

        [Description("Non-Individual Non-Customer")]
        NonIndividualNonCustomer = 9
    }
}
