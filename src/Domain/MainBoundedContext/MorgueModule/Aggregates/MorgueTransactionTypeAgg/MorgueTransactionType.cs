/*
 * A described transaction type that belongs to a funeral home and is tied to a chart-of-accounts
 * id. Its lock flag changes only through Lock and UnLock.
 */
using System;
using Domain.MainBoundedContext.MorgueModule.Aggregates.FuneralHomeAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.MorgueTransactionTypeAgg
{
    public class MorgueTransactionType : Entity
    {
        public Guid FuneralHomeId { get; set; }

        public virtual FuneralHome FuneralHome { get; set; }

        /// <summary>
        /// ChartOfAccountId is a bare id with no navigation property in this class.
        /// </summary>
        public Guid ChartOfAccountId { get; set; }

        public string Description { get; set; }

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
