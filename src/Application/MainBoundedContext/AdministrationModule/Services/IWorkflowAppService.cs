/*
 * Declares how a workflow is added for a record, how to ask whether one is still open for a record
 * and permission type, and how to close it by marking it matched.
 */
using System;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.AdministrationModule.Services
{
    public interface IWorkflowAppService
    {
        bool AddNewWorkflow(WorkflowDTO workflowDTO, Guid employeeId, ServiceHeader serviceHeader);

        bool IsWorkflowInProgress(Guid recordId, int systemPermissionType, ServiceHeader serviceHeader);

        bool MarkWorkflowMatched(Guid recordId, int systemPermissionType, ServiceHeader serviceHeader);
    }
}
