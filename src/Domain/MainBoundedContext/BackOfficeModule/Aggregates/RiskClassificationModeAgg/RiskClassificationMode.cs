/*
 * Persistent risk classification mode with a description, a negligible balance amount and a
 * TruncateDecimals flag. Its IsActive and IsLocked flags have private setters and change only
 * through Activate, DeActivate, Lock and UnLock.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.RiskClassificationModeAgg
{
    public class RiskClassificationMode : Entity
    {
        public string Description { get; set; }

        public decimal NegligibleBalance { get; set; }

        public bool TruncateDecimals { get; set; }

        public bool IsActive { get; private set; }

        public bool IsLocked { get; private set; }

        public void Activate()
        {
            IsActive = true;
        }

        public void DeActivate()
        {
            IsActive = false;
        }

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
