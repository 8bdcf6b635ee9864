/*
 * Posting types; only Credit, numbered 1, is defined, with Description text.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum PostingType
    {
        [Description("Credit")]
        Credit = 1
    }
}
