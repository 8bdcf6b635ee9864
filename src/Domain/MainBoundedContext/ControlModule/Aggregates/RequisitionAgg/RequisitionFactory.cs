/*
 * Creates a new requisition: GenerateNewIdentity is called first, then department, branch,
 * expected date, both status bytes and the reason are copied from the arguments.
 */
using System;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.RequisitionAgg
{
    public static class RequisitionFactory
    {
        public static Requisition CreateRequisition(Guid departmentId, Guid branchId, DateTime expectedDate, byte recordStatus, byte status, string reason)
        {
            var requisition = new Requisition();

            // ReferenceNumber and AuthorizedDate are not assigned here, so the returned
            // requisition has 0 and null for them.
            requisition.GenerateNewIdentity();

            requisition.DepartmentId = departmentId;

            requisition.BranchId = branchId;

            requisition.ExpectedDate = expectedDate;

            requisition.RecordStatus = recordStatus;

            requisition.Status = status;

            requisition.Reason = reason;

            return requisition;
        }
    }
}
