/*
 * Holds a direct purchase header: its branch, remarks, a record status byte, a reference number
 * and an optional authorization date.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.DirectPurchaseAgg
{
    public class DirectPurchase : Entity
    {
        public Guid BranchId { get; set; }

        public string Remarks { get; set; }

        public byte RecordStatus { get; set; }

        public int ReferenceNumber { get; set; }

        public DateTime? AuthorizedDate { get; set; }
    }
}
