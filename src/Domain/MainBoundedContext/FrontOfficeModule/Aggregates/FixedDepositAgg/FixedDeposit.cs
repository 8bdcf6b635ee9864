/*
 * Holds a fixed deposit's customer account, value and byte status; IsLocked has a private setter
 * and changes only through Lock and UnLock.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.FixedDepositAgg
{
    public class FixedDeposit : Entity
    {
        public Guid CustomerAccountId { get; set; }

        public decimal Value { get; set; }

        public byte Status { get; set; }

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
