/*
 * Defines a revenue tax by its description, a double tax rate and a rounding type number; IsLocked
 * changes only through Lock and UnLock.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.RevenueTaxAgg
{
    public class RevenueTax : Entity
    {
        public string Description { get; set; }

        public double TaxRate { get; set; }

        public int RoundingType { get; set; }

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
