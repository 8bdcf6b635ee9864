/*
 * Sources of a manual journal item; only InHouseCheque (1) is defined.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum ManualJournalItemSource
    {
        [Description("In-House Cheque")]
        InHouseCheque = 1
    }
}
