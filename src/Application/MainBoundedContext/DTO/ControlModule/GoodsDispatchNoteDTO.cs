/*
 * Holds a goods dispatch note with its department, branch, optional location, employee, customer
 * name, byte Status and reference number. The cancellation fields record who cancelled, when and
 * why. CancelledDate is nullable, so it may be absent.
 */
using System;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class GoodsDispatchNoteDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid DepartmentId { get; set; }

        public Guid BranchId { get; set; }

        public Guid? LocationId { get; set; }

        public Guid EmployeeId { get; set; }

        public string CustomerFullName { get; set; }

        public byte Status { get; set; }

        public DateTime? CancelledDate { get; set; }

        public string CancelledBy { get; set; }

        public string CancellationRemarks { get; set; }

        public int ReferenceNumber { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
