/*
 * Holds a dividend code with a code and a description. IsLocked has a private setter, so only Lock
 * and UnLock change it.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.DividendCodeAgg
{
    public class DividendCode : Entity
    {
        public string Code { get; set; }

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
