/*
 * Describes a kind of emolument with its ledger account, amount, ownership and autowire settings.
 * The activation and locking flags have private setters and change only through the four methods,
 * so a new instance starts inactive and unlocked.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.EmolumentTypeAgg
{
    public class EmolumentType : Entity
    {
        public Guid ChartOfAccountId { get; set; }

        public string Description { get; set; }

        public int TransactionOwnership { get; set; }

        public decimal Amount { get; set; }

        public int AutowireMedium { get; set; }

        public bool Autowire { get; set; }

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
