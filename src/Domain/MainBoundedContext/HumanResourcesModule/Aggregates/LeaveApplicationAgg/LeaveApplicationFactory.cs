/*
 * Creates a LeaveApplication from the request's values, sets its RecordStatus to Pending and calls
 * GenerateNewIdentity before returning it.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.LeaveApplicationAgg
{
    /// <summary>
    /// A new leave application awaits authorization.
    /// </summary>
    public static class LeaveApplicationFactory
    {
        public static LeaveApplication CreateLeaveApplication(Guid employeeId, Guid leaveTypeId, Guid? standInEmployeeId, double leaveDays, string reason, int category, Duration duration, TimeDuration timeDuration)
        {
            // Status is not in this initializer, so it stays 0. RecordStatus is a byte and takes
            // the Pending member of WorkflowRecordStatus by cast.
            var leaveApplication = new LeaveApplication
            {
                EmployeeId = employeeId,
                LeaveTypeId = leaveTypeId,
                StandInEmployeeId = standInEmployeeId,
                LeaveDays = leaveDays,
                Reason = reason,
                Category = category,
                Duration = duration,
                TimeDuration = timeDuration,
                RecordStatus = (byte)WorkflowRecordStatus.Pending,
            };

            // Called once the initializer has run. No argument is validated first, so days and
            // duration are stored exactly as given.
            leaveApplication.GenerateNewIdentity();

            return leaveApplication;
        }
    }
}
