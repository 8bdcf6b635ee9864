/*
 * Emergency contact of an employee, referenced by EmployeeId, holding a name, relationship, mobile
 * line and remarks.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeEmergencyContactAgg
{
    public class EmployeeEmergencyContact : Entity
    {
        public Guid EmployeeId { get; set; }

        public string Name { get; set; }

        public string Relationship { get; set; }

        public string MobileLine { get; set; }

        public string Remarks { get; set; }
    }
}
