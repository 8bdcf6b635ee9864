using System;
using System.Collections.Generic;
using System.ServiceModel;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.AdministrationModule.Services
{
    /// <summary>
    /// Interface IWorkflowProcessorAppService
    /// </summary>
    [ServiceContract]
    public interface IWorkflowProcessorAppService
    {
        /// <summary>
        /// Workflow item is only processed if it points to a process or task.
        /// Workflow item, when workflow result is yes or approved, points to next workflow execution.
        /// Workflow item, when workflow result is no or not approved, points to rejection notification 
        ///     and then rejected status finally ends
        /// </summary>
        /// <param name="recordId">Workflow Aggregate Item.</param>
        /// <param name="workflowRecordType">Type of the workflow record.</param>
        /// <param name="workflowRecordStatus">Status of the workflow record.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>System.Boolean.</returns>
        [OperationContract]
        Task<bool> ProcessWorkflowQueueAsync(Guid recordId, int workflowRecordType, int workflowRecordStatus, ServiceHeader serviceHeader);

        /// <summary>
        /// Initiates the workflow asynchronous.
        /// </summary>
        /// <param name="recordId">The record identifier.</param>
        /// <param name="employeeId">The employee identifier.</param>
        /// <param name="workflowType">Type of the workflow.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns><c>True</c> if the initiate workflow is successfull</returns>
        [OperationContract]
        Task<bool> InitiateWorkflowAsync(Guid recordId, Guid employeeId, int workflowType, ServiceHeader serviceHeader);

        /// <summary>
        /// Fetches the workflow item records.
        /// </summary>
        /// <param name="workflowItemDTOs">The workflow item D tos.</param>
        /// <param name="serviceHeader">The service header.</param>
        [OperationContract]
        void FetchWorkflowItemRecords(List<WorkflowItemDTO> workflowItemDTOs, ServiceHeader serviceHeader);
    }
}
