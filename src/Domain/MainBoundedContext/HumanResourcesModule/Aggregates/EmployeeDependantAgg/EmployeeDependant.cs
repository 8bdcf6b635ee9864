/*
 * Dependant of an employee, referenced by EmployeeId, with a name, relationship, optional birth
 * date and remarks.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeDependantAgg
{
    public class EmployeeDependant : Entity
    {
        public Guid EmployeeId { get; set; }

        public string Name { get; set; }

        public string Relationship { get; set; }

        public DateTime? BirthDate { get; set; }

        public string Remarks { get; set; }
    }
}
