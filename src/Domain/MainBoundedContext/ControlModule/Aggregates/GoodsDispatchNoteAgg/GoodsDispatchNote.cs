/*
 * Holds a goods dispatch note header: department, branch, optional location, the employee id with
 * its navigation, a status byte, cancellation date, name and remarks, a reference number, and its
 * item lines.
 */
using System;
using System.Collections.Generic;
using Domain.MainBoundedContext.ControlModule.Aggregates.GoodsDispatchNoteItemAgg;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.GoodsDispatchNoteAgg
{
    public class GoodsDispatchNote : Entity
    {
        public Guid DepartmentId { get; set; }

        public Guid BranchId { get; set; }

        public Guid? LocationId { get; set; }

        public Guid EmployeeId { get; set; }

        public byte Status { get; set; }

        public DateTime? CancelledDate { get; set; }

        public string CancelledBy { get; set; }

        public string CancellationRemarks { get; set; }

        public int ReferenceNumber { get; set; }

        public virtual ICollection<GoodsDispatchNoteItem> GoodsDispatchNoteItems { get; set; }

        public virtual Employee Employee { get; set; }

        /// <summary>
        /// Computed on each read from Employee, returning null when Employee is null; there is no
        /// setter, so it cannot be assigned directly.
        /// </summary>
        public Customer Customer
        {
            get { return Employee != null ? Employee.Customer : null; }
        }
    }
}
