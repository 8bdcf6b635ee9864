/*
 * A funeral home entity with a description, an Address value and a lock flag set only through Lock
 * and UnLock.
 */
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.FuneralHomeAgg
{
    public class FuneralHome : Entity
    {
        public string Description { get; set; }

        public virtual Address Address { get; set; }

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
