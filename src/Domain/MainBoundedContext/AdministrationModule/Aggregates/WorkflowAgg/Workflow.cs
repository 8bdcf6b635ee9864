/*
 * A workflow item that points at a record by id. It holds a permission type, branch, employee,
 * description, reference number, int status, a matched flag and remarks, and has no behaviour of
 * its own.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.WorkflowAgg
{
    public class Workflow : Entity
    {
        public Guid RecordId { get; set; }

        public int SystemPermissionType { get; set; }

        public Guid BranchId { get; set; }

        public Guid EmployeeId { get; set; }

        public string Description { get; set; }

        public int ReferenceNumber { get; set; }

        public int Status { get; set; }

        public bool IsMatched { get; set; }

        public string Remarks { get; set; }
    }
}
