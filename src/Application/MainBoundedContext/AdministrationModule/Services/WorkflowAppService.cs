/*
 * Stores workflows and answers whether one is still open. AddNewWorkflow writes a new row in its
 * own read-write scope. IsWorkflowInProgress and MarkWorkflowMatched both use the private
 * InProgress specification: same record, same permission type, not yet matched. The first counts
 * matches in a read-only scope; the second sets IsMatched on each match and saves.
 */
using System;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.WorkflowAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.AdministrationModule.Services
{
    /// <summary>
    /// A workflow follows a record (a requisition, a leave application...) of a permission type
    /// through its approvals until it is matched, that is done.
    /// </summary>
    public class WorkflowAppService : IWorkflowAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<Workflow> _workflowRepository;

        /// <summary>
        /// Both dependencies are required; a null one throws ArgumentNullException.
        /// </summary>
        public WorkflowAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<Workflow> workflowRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (workflowRepository == null)
                throw new ArgumentNullException("workflowRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _workflowRepository = workflowRepository;
        }

        #region IWorkflowAppService Members

        public bool AddNewWorkflow(WorkflowDTO workflowDTO, Guid employeeId, ServiceHeader serviceHeader)
        {
            // A null DTO is refused with false before any scope is opened.
            if (workflowDTO == null)
                return false;

            using (var scope = _dbContextScopeFactory.Create())
            {
                // The initiating employee comes from the parameter, not from the DTO, and
                // IsMatched is not set here.
                var workflow = new Workflow
                {
                    RecordId = workflowDTO.RecordId,
                    SystemPermissionType = workflowDTO.SystemPermissionType,
                    BranchId = workflowDTO.BranchId,
                    EmployeeId = employeeId,
                    Description = workflowDTO.Description,
                    ReferenceNumber = workflowDTO.ReferenceNumber,
                    Status = workflowDTO.Status,
                    Remarks = workflowDTO.Remarks
                };

                // The identity is generated here rather than taken from the DTO.
                workflow.GenerateNewIdentity();

                _workflowRepository.Add(workflow, serviceHeader);

                // True only if saving changed at least one row.
                return scope.SaveChanges(serviceHeader) > 0;
            }
        }

        public bool IsWorkflowInProgress(Guid recordId, int systemPermissionType, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _workflowRepository.AllMatchingCount(InProgress(recordId, systemPermissionType), serviceHeader) > 0;
            }
        }

        public bool MarkWorkflowMatched(Guid recordId, int systemPermissionType, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.Create())
            {
                var workflows = _workflowRepository.AllMatching(InProgress(recordId, systemPermissionType), serviceHeader);

                // Every open workflow of the record and type is closed, not just the first one.
                workflows.ForEach(x => x.IsMatched = true);

                // With no open workflow, the && stops before SaveChanges and the method returns
                // false without saving.
                return workflows.Count > 0 && scope.SaveChanges(serviceHeader) > 0;
            }
        }

        #endregion

        /// <summary>
        /// A workflow counts as in progress while IsMatched is false; setting it, here or in
        /// WorkflowProcessorAppService, is what drops the workflow from these queries.
        /// </summary>
        private static Specification<Workflow> InProgress(Guid recordId, int systemPermissionType)
        {
            return new DirectSpecification<Workflow>(x => x.RecordId == recordId && x.SystemPermissionType == systemPermissionType && !x.IsMatched);
        }
    }
}
