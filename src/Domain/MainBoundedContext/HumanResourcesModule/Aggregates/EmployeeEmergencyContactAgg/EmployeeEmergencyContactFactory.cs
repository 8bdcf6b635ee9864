/*
 * Creates an emergency contact for an employee from the given name, relationship, mobile line and
 * remarks, then returns it. Its identity is generated only after those values are set.
 */
using System;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeEmergencyContactAgg
{
    public static class EmployeeEmergencyContactFactory
    {
        public static EmployeeEmergencyContact CreateEmployeeEmergencyContact(Guid employeeId, string name, string relationship, string mobileLine, string remarks)
        {
            var employeeEmergencyContact = new EmployeeEmergencyContact
            {
                EmployeeId = employeeId,
                Name = name,
                Relationship = relationship,
                MobileLine = mobileLine,
                Remarks = remarks,
            };

            employeeEmergencyContact.GenerateNewIdentity();

            return employeeEmergencyContact;
        }
    }
}
