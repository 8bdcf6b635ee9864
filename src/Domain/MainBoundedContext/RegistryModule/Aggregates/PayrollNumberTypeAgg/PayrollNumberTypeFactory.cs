/*
 * Builds a PayrollNumberType from a description and a customer account type and assigns its
 * identity; it starts neither default nor locked.
 */
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.PayrollNumberTypeAgg
{
    public static class PayrollNumberTypeFactory
    {
        public static PayrollNumberType CreatePayrollNumberType(string description, CustomerAccountType customerAccountType)
        {
            var payrollNumberType = new PayrollNumberType { Description = description, CustomerAccountType = customerAccountType };

            payrollNumberType.GenerateNewIdentity();

            return payrollNumberType;
        }
    }
}
