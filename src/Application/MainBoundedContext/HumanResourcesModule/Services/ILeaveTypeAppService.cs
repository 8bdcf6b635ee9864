/*
 * Declares a single lookup that returns a leave type as a DTO by its id.
 */
using System;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.HumanResourcesModule.Services
{
    public interface ILeaveTypeAppService
    {
        LeaveTypeDTO FindLeaveType(Guid leaveTypeId, ServiceHeader serviceHeader);
    }
}
