/*
 * Insurance type entity with a description and a lock flag that only Lock and UnLock can change.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsuranceTypeAgg
{
    public class InsuranceType : Entity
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
