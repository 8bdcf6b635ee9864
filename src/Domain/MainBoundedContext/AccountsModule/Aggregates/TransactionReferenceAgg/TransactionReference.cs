/*
 * An entity with a description that can be locked and unlocked. IsLocked has a private setter, so
 * only Lock and UnLock change it.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.TransactionReferenceAgg
{
    public class TransactionReference : Entity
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
