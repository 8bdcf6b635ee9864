/*
 * One chart-of-account category, PostingLeaf (1), shown as "Posting Leaf".
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum ChartOfAccountCategory
    {
        [Description("Posting Leaf")]
        PostingLeaf = 1
    }
}
