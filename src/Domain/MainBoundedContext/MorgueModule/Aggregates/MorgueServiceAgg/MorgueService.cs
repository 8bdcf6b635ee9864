/*
 * A described morgue service with a lock flag. The setter is private, so the flag changes only
 * through Lock and UnLock.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.MorgueServiceAgg
{
    public class MorgueService : Entity
    {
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
