/*
 * Builds a TemporaryAccessControl from its employee, branch, designation, date range, daily time
 * window and reason, then gives it a new identity. RecordStatus starts at 0, Remarks at null and
 * IsLocked at false.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.TemporaryAccessControlAgg
{
    public static class TemporaryAccessControlFactory
    {
        public static TemporaryAccessControl CreateTemporaryAccessControl(Guid employeeId, Guid branchId, Guid designationId, Duration duration, TimeDuration timeDuration, string reason)
        {
            var temporaryAccessControl = new TemporaryAccessControl
            {
                EmployeeId = employeeId,
                BranchId = branchId,
                DesignationId = designationId,
                Duration = duration,
                TimeDuration = timeDuration,
                Reason = reason,
            };

            temporaryAccessControl.GenerateNewIdentity();

            return temporaryAccessControl;
        }
    }
}
