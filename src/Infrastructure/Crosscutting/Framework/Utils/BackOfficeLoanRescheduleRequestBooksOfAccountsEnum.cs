/*
 * Books of accounts named for a back office loan reschedule request; only one is defined.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum BackOfficeLoanRescheduleRequestBooksOfAccountsEnum
    {
        [Description("Loans Receivable Control Account")]
        LoansReceivableControlAccount = 1
    }
}
