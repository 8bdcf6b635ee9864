/*
 * Describes a repayment mode tied to a credit type, with a description, a standing order trigger
 * number and a lock flag.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanRepaymentModeAgg
{
    public class LoanRepaymentMode : Entity
    {
        public Guid CreditTypeId { get; set; }

        public string Description { get; set; }

        public int StandingOrderTrigger { get; set; }

        /// <summary>
        /// Because the setter is private, only Lock and UnLock change this flag, and a new instance
        /// starts unlocked.
        /// </summary>
        public bool IsLocked { get; private set; }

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
