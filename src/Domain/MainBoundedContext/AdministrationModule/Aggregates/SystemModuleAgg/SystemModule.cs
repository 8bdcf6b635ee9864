/*
 * A stored module record with a numeric code, a description and a lock flag. The lock flag's
 * setter is private, so only Lock and UnLock can change it.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.SystemModuleAgg
{
    public class SystemModule : Entity
    {
        public int Code { get; set; }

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
