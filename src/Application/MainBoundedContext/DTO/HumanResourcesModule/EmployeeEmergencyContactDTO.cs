/*
 * Carries one emergency contact of an employee, linked by EmployeeId, with a name, relationship,
 * mobile line and remarks.
 */
using System;

namespace Application.MainBoundedContext.DTO.HumanResourcesModule
{
    public class EmployeeEmergencyContactDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid EmployeeId { get; set; }

        public string Name { get; set; }

        public string Relationship { get; set; }

        public string MobileLine { get; set; }

        public string Remarks { get; set; }
    }
}
