/*
 * Holds a purchase requisition for one department and branch, with an expected date, byte
 * RecordStatus, ReferenceNumber and nullable AuthorizedDate.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.PurchaseRequisitionAgg
{
    public class PurchaseRequisition : Entity
    {
        public Guid DepartmentId { get; set; }

        public Guid BranchId { get; set; }

        public DateTime ExpectedDate { get; set; }

        public byte RecordStatus { get; set; }

        public int ReferenceNumber { get; set; }

        public DateTime? AuthorizedDate { get; set; }
    }
}
