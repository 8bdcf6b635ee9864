/*
 * Holds a supplier with its type, description, address value object, credit period and remarks,
 * plus a lock flag that changes only through its two methods.
 */
using System;
using Domain.MainBoundedContext.ControlModule.Aggregates.SupplierTypeAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.SupplierAgg
{
    public class Supplier : Entity
    {
        public Guid SupplierTypeId { get; set; }

        public string Description { get; set; }

        public Address Address { get; set; }

        public int CreditPeriod { get; set; }

        public string Remarks { get; set; }

        public virtual SupplierType SupplierType { get; set; }

        /// <summary>
        /// The private setter means outside code can change IsLocked only by calling Lock or
        /// UnLock; each call just sets the flag, so repeated calls are harmless.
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
