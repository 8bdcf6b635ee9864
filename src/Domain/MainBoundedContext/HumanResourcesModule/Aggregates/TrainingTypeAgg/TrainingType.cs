/*
 * Entity naming a kind of training by its description, with a lock flag that only Lock and UnLock
 * change.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.TrainingTypeAgg
{
    public class TrainingType : Entity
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
