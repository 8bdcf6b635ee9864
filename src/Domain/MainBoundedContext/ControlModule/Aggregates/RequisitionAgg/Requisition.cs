/*
 * Holds a requisition raised by a department at a branch, with its expected date, two status
 * bytes, a reason, a reference number and an optional authorization date.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.RequisitionAgg
{
    public class Requisition : Entity
    {
        public Guid DepartmentId { get; set; }

        public Guid BranchId { get; set; }

        public DateTime ExpectedDate { get; set; }

        /// <summary>
        /// RecordStatus and Status are separate raw bytes; the requisition specifications filter on
        /// RecordStatus only.
        /// </summary>
        public byte RecordStatus { get; set; }

        public byte Status { get; set; }

        public string Reason { get; set; }

        public int ReferenceNumber { get; set; }

        public DateTime? AuthorizedDate { get; set; }
    }
}
