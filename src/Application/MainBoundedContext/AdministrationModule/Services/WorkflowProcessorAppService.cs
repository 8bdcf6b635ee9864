/*
 * Moves a workflow forward on decisions passed in as WorkflowRecordStatus values.
 * InitiateWorkflowAsync adds a Pending workflow through IWorkflowAppService unless one is already
 * open for the record and type. ProcessWorkflowQueueAsync loads that open workflow, records the
 * decision and saves; after a saved rejection, it adds a text alert through ITextAlertAppService.
 * FetchWorkflowItemRecords fills each item DTO with the stored workflows of its record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Application.MainBoundedContext.DTO.MessagingModule;
using Application.MainBoundedContext.MessagingModule.Services;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.WorkflowAgg;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.AdministrationModule.Services
{
    /// <summary>
    /// Takes a record (the workflow item) through the workflow that IWorkflowAppService keeps: a workflow of the
    /// record and workflow type that is not matched yet is the task waiting for a decision. A decision short of the
    /// last (checked, under review...) moves the task on to that step; a final approval ends it; a decision against
    /// ends it as rejected and tells the employee who started it by a text alert.
    /// </summary>
    public class WorkflowProcessorAppService : IWorkflowProcessorAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<Workflow> _workflowRepository;
        private readonly IRepository<Employee> _employeeRepository;
        private readonly IWorkflowAppService _workflowAppService;
        private readonly ITextAlertAppService _textAlertAppService;

        /// <summary>
        /// All five dependencies are required; a null one throws ArgumentNullException.
        /// </summary>
        public WorkflowProcessorAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<Workflow> workflowRepository, IRepository<Employee> employeeRepository,
            IWorkflowAppService workflowAppService, ITextAlertAppService textAlertAppService)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (workflowRepository == null)
                throw new ArgumentNullException("workflowRepository");
            if (employeeRepository == null)
                throw new ArgumentNullException("employeeRepository");
            if (workflowAppService == null)
                throw new ArgumentNullException("workflowAppService");
            if (textAlertAppService == null)
                throw new ArgumentNullException("textAlertAppService");

            _dbContextScopeFactory = dbContextScopeFactory;
            _workflowRepository = workflowRepository;
            _employeeRepository = employeeRepository;
            _workflowAppService = workflowAppService;
            _textAlertAppService = textAlertAppService;
        }

        #region IWorkflowProcessorAppService Members

        public async Task<bool> ProcessWorkflowQueueAsync(Guid recordId, int workflowRecordType, int workflowRecordStatus, ServiceHeader serviceHeader)
        {
            // The status arrives as a plain int, so an undefined value is refused with false
            // before any scope is opened.
            if (!Enum.IsDefined(typeof(WorkflowRecordStatus), workflowRecordStatus))
                return false;

            var result = false;
            // Set inside the scope so that the alert can be added after the save; it stays null
            // for every decision that is not a rejection.
            Employee rejectedEmployee = null;
            Workflow workflow;

            using (var scope = _dbContextScopeFactory.Create())
            {
                // Only a workflow still in progress points to a task; one that has ended is left as it is.
                workflow = (await _workflowRepository.AllMatchingAsync(InProgress(recordId, workflowRecordType), serviceHeader)).FirstOrDefault();
                // Returning here disposes the scope without saving; false then means there was no
                // open workflow to act on.
                if (workflow == null)
                    return result;

                switch ((WorkflowRecordStatus)workflowRecordStatus)
                {
                    case WorkflowRecordStatus.UnAuthorized:
                    case WorkflowRecordStatus.Declined:
                    case WorkflowRecordStatus.Denied:
                    case WorkflowRecordStatus.Rejected:
                        // Every negative decision is stored as Rejected whatever its kind: a
                        // Declined call leaves Status equal to Rejected, not Declined. Marking the
                        // workflow matched removes it from the in-progress set.
                        workflow.Status = (int)WorkflowRecordStatus.Rejected;
                        workflow.IsMatched = true;
                        // This is the employee recorded when the workflow was added, the
                        // employeeId passed to InitiateWorkflowAsync.
                        rejectedEmployee = _employeeRepository.Get(workflow.EmployeeId, serviceHeader);
                        break;
                    case WorkflowRecordStatus.Approved:
                    case WorkflowRecordStatus.Authorized:
                    case WorkflowRecordStatus.AuthorizedInvoice:
                    case WorkflowRecordStatus.Posted:
                        // Final approvals keep the exact status given and close the workflow.
                        workflow.Status = workflowRecordStatus;
                        workflow.IsMatched = true;
                        break;
                    default:
                        // Any other defined status is recorded, but IsMatched stays as it was, so
                        // the next call finds the same workflow again.
                        workflow.Status = workflowRecordStatus;
                        break;
                }

                result = await scope.SaveChangesAsync(serviceHeader) > 0;
            }

            // The rejection is told only once it is saved; an employee without a mobile line is not told.
            if (result && rejectedEmployee != null && rejectedEmployee.Customer != null && rejectedEmployee.Customer.Address != null && !string.IsNullOrWhiteSpace(rejectedEmployee.Customer.Address.MobileLine))
            {
                _textAlertAppService.AddNewTextAlerts(new List<TextAlertDTO>
                {
                    new TextAlertDTO
                    {
                        // The alert goes to the employee's own customer record and branch. The
                        // body uses the description when there is one, for example "Leave
                        // application has been rejected.", and otherwise reads "Your workflow item
                        // has been rejected.".
                        CustomerId = rejectedEmployee.CustomerId,
                        BranchId = rejectedEmployee.BranchId,
                        TextMessageRecipient = rejectedEmployee.Customer.Address.MobileLine.Trim(),
                        TextMessageBody = string.Format("{0} has been rejected.", string.IsNullOrWhiteSpace(workflow.Description) ? "Your workflow item" : workflow.Description),
                        TextMessageDLRStatus = (int)DLRStatus.Pending,
                        TextMessageCategory = (int)TextMessageCategory.BroadCast,
                        MessageCategory = (byte)TextMessageVariant.TransactionalMessage,
                        TextMessagePriority = (int)TextMessagePriority.Immediate
                    }
                }, serviceHeader);
            }

            // The returned value reflects only the save; whether the text alert was added is not
            // reported.
            return result;
        }

        public Task<bool> InitiateWorkflowAsync(Guid recordId, Guid employeeId, int workflowType, ServiceHeader serviceHeader)
        {
            // A record goes through one workflow of a type at a time.
            if (_workflowAppService.IsWorkflowInProgress(recordId, workflowType, serviceHeader))
                return Task.FromResult(false);

            // Only record, type and Pending status are set; branch, description, reference number
            // and remarks stay at their defaults, and the employee is passed separately.
            var workflowDTO = new WorkflowDTO
            {
                RecordId = recordId,
                SystemPermissionType = workflowType,
                Status = (int)WorkflowRecordStatus.Pending
            };

            // The work runs synchronously; the returned task is already complete and holds true
            // only if the save changed a row.
            return Task.FromResult(_workflowAppService.AddNewWorkflow(workflowDTO, employeeId, serviceHeader));
        }

        public void FetchWorkflowItemRecords(List<WorkflowItemDTO> workflowItemDTOs, ServiceHeader serviceHeader)
        {
            // A null or empty list returns at once without opening a scope.
            if (workflowItemDTOs == null || !workflowItemDTOs.Any())
                return;

            // The item DTOs are changed in place. Each gets every workflow stored for its Id,
            // matched or not and of any type, with one query per item inside a single read-only
            // scope.
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // An item's records are the workflows of its record, the earliest first.
                workflowItemDTOs.ForEach(workflowItemDTO =>
                    workflowItemDTO.Records = _workflowRepository.AllMatching<WorkflowDTO>(new DirectSpecification<Workflow>(x => x.RecordId == workflowItemDTO.Id), serviceHeader));
            }
        }

        #endregion

        /// <summary>
        /// Must agree with WorkflowAppService's InProgress. InitiateWorkflowAsync checks through
        /// that one and ProcessWorkflowQueueAsync looks up through this one, so any difference
        /// would let the two disagree about which workflow is open.
        /// </summary>
        private static Specification<Workflow> InProgress(Guid recordId, int workflowRecordType)
        {
            return new DirectSpecification<Workflow>(x => x.RecordId == recordId && x.SystemPermissionType == workflowRecordType && !x.IsMatched);
        }
    }
}
