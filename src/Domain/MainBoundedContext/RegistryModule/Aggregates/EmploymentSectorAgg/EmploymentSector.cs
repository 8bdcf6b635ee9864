/*
 * An employment sector with a description and a median income figure. IsLocked has a private
 * setter, so it changes only through Lock and UnLock.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.EmploymentSectorAgg
{
    public class EmploymentSector : Entity
    {
        public string Description { get; set; }

        public decimal MedianIncome { get; set; }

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
