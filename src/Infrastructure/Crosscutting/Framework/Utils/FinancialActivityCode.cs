/*
 * Only code, OperationDoubleEntryJournal (1), shown as "Operation Double Entry Journal".
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum FinancialActivityCode
    {
        [Description("Operation Double Entry Journal")]
        OperationDoubleEntryJournal = 1
    }
}
