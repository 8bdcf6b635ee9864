/*
 * A loan disbursement mode with optional savings product and chart of account links. Its default
 * and lock flags change only through its methods.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanDisbursementModeAgg
{
    public class LoanDisbursementMode : Entity
    {
        public Guid? SavingsProductId { get; set; }

        public Guid? ChartOfAccountId { get; set; }

        public string Description { get; set; }

        public int DisbursementCategory { get; set; }

        public bool RecoverSundryArrearages { get; set; }

        public bool IsDefault { get; private set; }

        public bool IsLocked { get; private set; }

        /// <summary>
        /// Changes only this instance; DefaultLoanDisbursementMode matches every mode whose flag is
        /// set.
        /// </summary>
        public void SetAsDefault()
        {
            IsDefault = true;
        }

        public void ResetAsDefault()
        {
            IsDefault = false;
        }

        public void Lock()
        {
            IsLocked = true;
        }

        public void UnLock()
        {
            IsLocked = false;
        }
    }
}
