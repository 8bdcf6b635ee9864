/*
 * Builds a PayrollNumber for a customer with an optional type, an optional beneficiary account, a
 * reference and remarks, then assigns its identity; the Customer and PayrollNumberType navigations
 * are left unset.
 */
using System;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.PayrollNumberAgg
{
    public static class PayrollNumberFactory
    {
        public static PayrollNumber CreatePayrollNumber(Guid customerId, Guid? payrollNumberTypeId, Guid? beneficiaryCustomerAccountId, string reference, string remarks)
        {
            var payrollNumber = new PayrollNumber
            {
                CustomerId = customerId,
                PayrollNumberTypeId = payrollNumberTypeId,
                BeneficiaryCustomerAccountId = beneficiaryCustomerAccountId,
                Reference = reference,
                Remarks = remarks
            };

            payrollNumber.GenerateNewIdentity();

            return payrollNumber;
        }
    }
}
