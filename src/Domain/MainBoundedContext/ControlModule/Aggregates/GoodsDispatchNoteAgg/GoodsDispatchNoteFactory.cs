/*
 * Creates a GoodsDispatchNote by calling GenerateNewIdentity and copying each argument onto its
 * property, cancellation fields included; ReferenceNumber is left at zero and
 * GoodsDispatchNoteItems at null, since neither is an argument.
 */
using System;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.GoodsDispatchNoteAgg
{
    public static class GoodsDispatchNoteFactory
    {
        public static GoodsDispatchNote CreateDispatch(Guid departmentId, Guid branchId, Guid? locationId, Guid employeeId, byte status, DateTime? cancelledDate, string cancelledBy, string cancellationRemarks)
        {
            var goodsDispatchNote = new GoodsDispatchNote();

            goodsDispatchNote.GenerateNewIdentity();

            goodsDispatchNote.DepartmentId = departmentId;

            goodsDispatchNote.BranchId = branchId;

            goodsDispatchNote.LocationId = locationId;

            goodsDispatchNote.EmployeeId = employeeId;

            goodsDispatchNote.Status = status;

            goodsDispatchNote.CancelledDate = cancelledDate;

            goodsDispatchNote.CancelledBy = cancelledBy;

            goodsDispatchNote.CancellationRemarks = cancellationRemarks;

            return goodsDispatchNote;
        }
    }
}
