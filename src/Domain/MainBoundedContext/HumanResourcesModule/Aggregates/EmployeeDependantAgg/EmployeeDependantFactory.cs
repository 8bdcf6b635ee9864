/*
 * Creates an employee dependant by copying the employee id, name, relationship, optional birth
 * date and remarks onto it, then generates its identity before returning it.
 */
using System;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeDependantAgg
{
    public static class EmployeeDependantFactory
    {
        public static EmployeeDependant CreateEmployeeDependant(Guid employeeId, string name, string relationship, DateTime? birthDate, string remarks)
        {
            var employeeDependant = new EmployeeDependant
            {
                EmployeeId = employeeId,
                Name = name,
                Relationship = relationship,
                BirthDate = birthDate,
                Remarks = remarks,
            };

            employeeDependant.GenerateNewIdentity();

            return employeeDependant;
        }
    }
}
