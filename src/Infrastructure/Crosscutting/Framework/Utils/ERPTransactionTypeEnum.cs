/*
 * Sole member Any is 2; the default 0 names no member.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum ERPTransactionTypeEnum
    {
        [Description("Any")]
        Any = 2
    }
}
