/*
 * Holds a payroll number type with a description, a customer account type value, and default and
 * lock flags that only its four methods can change.
 */
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.PayrollNumberTypeAgg
{
    public class PayrollNumberType : Entity
    {
        public string Description { get; set; }

        public CustomerAccountType CustomerAccountType { get; set; }

        public bool IsDefault { get; private set; }

        public bool IsLocked { get; private set; }

        /// <summary>
        /// Affects only this instance; nothing here clears the flag on other types.
        /// </summary>
        public void SetAsDefault()
        {
            IsDefault = true;
        }

        public void ResetAsDefault()
        {
            IsDefault = false;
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
