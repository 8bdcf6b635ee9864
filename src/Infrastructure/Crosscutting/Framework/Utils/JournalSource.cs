/*
 * Only journal source is InterestApplied (1), shown as "Interest Applied".
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum JournalSource
    {
        [Description("Interest Applied")]
        InterestApplied = 1
    }
}
