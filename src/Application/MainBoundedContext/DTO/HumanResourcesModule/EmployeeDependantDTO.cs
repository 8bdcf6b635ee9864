/*
 * Carries one dependant of an employee, linked by EmployeeId, with a name, relationship, optional
 * birth date and remarks.
 */
using System;

namespace Application.MainBoundedContext.DTO.HumanResourcesModule
{
    public class EmployeeDependantDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid EmployeeId { get; set; }

        public string Name { get; set; }

        public string Relationship { get; set; }

        public DateTime? BirthDate { get; set; }

        public string Remarks { get; set; }
    }
}
