/*
 * A bed in a room, with a description and two flags, locked and occupied, that only Lock, UnLock,
 * Occupy and Vacate change. The flags are independent: locking a bed does not vacate it, and
 * vacating does not unlock it.
 */
using System;
using Domain.MainBoundedContext.MorgueModule.Aggregates.RoomAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.BedAgg
{
    public class Bed : Entity
    {
        public Guid RoomId { get; set; }

        public virtual Room Room { get; set; }

        public string Description { get; set; }

        public bool IsLocked { get; private set; }

        public bool IsOccupied { get; private set; }

        public void Lock()
        {
            IsLocked = true;
        }

        public void UnLock()
        {
            IsLocked = false;
        }

        public void Occupy()
        {
            IsOccupied = true;
        }

        public void Vacate()
        {
            IsOccupied = false;
        }
    }
}
