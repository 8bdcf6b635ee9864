/*
 * Creates an employee referral that links an employee to a referred customer with remarks, then
 * generates its identity before returning it. The Customer navigation is not set here.
 */
using System;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeReferralAgg
{
    public static class EmployeeReferralFactory
    {
        public static EmployeeReferral CreateEmployeeReferral(Guid employeeId, Guid customerId, string remarks)
        {
            var employeeReferral = new EmployeeReferral
            {
                EmployeeId = employeeId,
                CustomerId = customerId,
                Remarks = remarks,
            };

            employeeReferral.GenerateNewIdentity();

            return employeeReferral;
        }
    }
}
