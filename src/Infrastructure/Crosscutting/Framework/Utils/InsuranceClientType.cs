/*
 * Client types Individual (0, the default) and NonIndividual (1), shown as "Non-Individual".
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum InsuranceClientType
    {
        [Description("Individual")]
        Individual = 0,

        [Description("Non-Individual")]
        NonIndividual = 1
    }
}
