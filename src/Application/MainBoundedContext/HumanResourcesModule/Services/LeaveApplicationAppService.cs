/*
 * Manages leave applications and the per-employee leave-history ledger that backs their balances.
 * Each write method opens a database scope from the factory, checks the request against existing
 * applications and the ledger balance, builds entities through the domain factories, and saves
 * once at the end of the scope; read methods use read-only scopes. Creation stores a draft.
 * Authorization turns an application into a negative ledger entry, and a later recall credits back
 * the unused days. Balances come from FindEmployeeLeaveHistories, whose last entry carries the
 * running total that ValidateLeaveBalance reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.Seedwork;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Valrezo.EntityFramework.Interfaces;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.LeaveApplicationAgg;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeLeaveHistoryAgg;
using Domain.MainBoundedContext.ValueObjects;
using System.ServiceModel;
using Infrastructure.Crosscutting.Framework.Extensions;
using Application.MainBoundedContext.Services;
using Application.MainBoundedContext.AdministrationModule.Services;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.HumanResourcesModule.Services
{
    /// <summary>
    /// Provides application services service methods for leave applications.
    /// </summary>
    public class LeaveApplicationAppService : ILeaveApplicationAppService
    {
        #region Declarations

        /// <summary>
        /// Units of work come from this factory. Every public method wraps its repository calls in
        /// a scope created here, and changes reach the database only when that scope's SaveChanges
        /// is called.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<LeaveApplication> _leaveApplicationRepository;
        /// <summary>
        /// Ledger of leave-day entries per employee and leave type. Positive amounts credit days
        /// and negative amounts debit them; running balances are derived from this ledger rather
        /// than stored on applications.
        /// </summary>
        private readonly IRepository<EmployeeLeaveHistory> _employeeLeaveHistoryRepository;
        private readonly ILeaveTypeAppService _leaveTypeAppService;
        private readonly IHolidayAppService _holidayAppService;
        /// <summary>
        /// Used after a successful authorization of a current-date application to send approval
        /// alerts.
        /// </summary>
        private readonly IBrokerService _brokerService;
        /// <summary>
        /// Queried to block edits while an approval workflow runs. It is told to mark the workflow
        /// matched once authorization saves, and is asked to start a workflow in InitiateWorkflow.
        /// </summary>
        private readonly IWorkflowAppService _workflowAppService;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new instance of the LeaveApplicationAppService class.
        /// </summary>
        /// <param name="dbContextScopeFactory">The provided ef dbcontext scope factory.</param>
        /// <param name="leaveApplicationRepository">The provided Leave Application Repository</param>
        /// <param name="employeeLeaveHistoryRepository">The provided Employee Leave History Repository</param>
        public LeaveApplicationAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<LeaveApplication> leaveApplicationRepository,
            IRepository<EmployeeLeaveHistory> employeeLeaveHistoryRepository,
            ILeaveTypeAppService leaveTypeAppService,
            IHolidayAppService holidayAppService,
            IBrokerService brokerService,
            IWorkflowAppService workflowAppService)
        {
            // Every dependency is required, so the methods below never check their collaborators
            // for null.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (leaveApplicationRepository == null)
                throw new ArgumentNullException("leaveApplicationRepository");
            if (employeeLeaveHistoryRepository == null)
                throw new ArgumentNullException("employeeLeaveHistoryRepository");
            if (leaveTypeAppService == null)
                throw new ArgumentNullException("leaveTypeAppService");
            if (holidayAppService == null)
                throw new ArgumentNullException("holidayAppService");
            if (brokerService == null)
                throw new ArgumentNullException("brokerService");
            if (workflowAppService == null)
                throw new ArgumentNullException("workflowAppService");

            _dbContextScopeFactory = dbContextScopeFactory;
            _leaveApplicationRepository = leaveApplicationRepository;
            _employeeLeaveHistoryRepository = employeeLeaveHistoryRepository;
            _leaveTypeAppService = leaveTypeAppService;
            _holidayAppService = holidayAppService;
            _brokerService = brokerService;
            _workflowAppService = workflowAppService;
        }

        #endregion

        #region ILeaveApplicationAppService Members

        /// <summary>
        /// Creates a draft leave application after validating the request. The employee must have
        /// no active application, no draft or pending application, and enough balance for a
        /// deductible leave type. Returns the saved application projected back to a DTO, or null
        /// when SaveChanges reports no rows written.
        /// </summary>
        public LeaveApplicationDTO AddNewLeaveApplication(LeaveApplicationDTO leaveApplicationDTO, ServiceHeader serviceHeader)
        {
            // Field-level validation runs on a binding model before any scope opens, so malformed
            // input never reaches the database. All messages are joined with newlines into one
            // exception.
            LeaveApplicationBindingModel model = leaveApplicationDTO.ProjectedAs<LeaveApplicationBindingModel>();
            model.ValidateAll();

            if (model.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, model.ErrorMessages));

            using (var scope = _dbContextScopeFactory.Create())
            {
                // An employee may hold only one active application, so any match from this
                // specification rejects the new one.
                var existingLeaveApplicationSpec = LeaveApplicationSpecifications.ActiveLeaveApplicationWithEmployeeId(leaveApplicationDTO.EmployeeId);

                if (_leaveApplicationRepository.AllMatchingCount(existingLeaveApplicationSpec, serviceHeader) != 0)
                {
                    throw new InvalidOperationException("Sorry, but the selected employee already has an approved leave application!");
                }

                // Applications still in Draft or Pending also block a new one. The message lists
                // their leave-type descriptions, so LeaveType must be loaded on each match for the
                // join to work.
                var statusSpec = LeaveApplicationSpecifications.LeaveApplicationWithEmployeeId(leaveApplicationDTO.EmployeeId, (int)Infrastructure.Crosscutting.Framework.Utils.LeaveApplicationStatus.Draft
                    , (int)Infrastructure.Crosscutting.Framework.Utils.LeaveApplicationStatus.Pending);

                var existingLeaveApplications = _leaveApplicationRepository.AllMatching(statusSpec, serviceHeader);

                if (existingLeaveApplications != null && existingLeaveApplications.Any())
                {
                    throw new InvalidOperationException(
                        string.Format("Sorry, but the selected employee has {0} application(s) currently undergoing processing!",
                        string.Join(",", existingLeaveApplications.Select(x => x.LeaveType.Description))));
                }

                // Throws when a deductible leave type's requested days exceed the balance from the
                // ledger; non-deductible types pass without a lookup.
                ValidateLeaveBalance(leaveApplicationDTO, serviceHeader);

                // For current-date applications the caller's end date is discarded and recomputed
                // from the start date and LeaveDays, so the stored duration follows the leave
                // type's counting rule. A null leave type or an unlisted days category leaves the
                // supplied end date in place.
                if (leaveApplicationDTO.Category == (int)LeaveApplicationCategory.CurrentDate)
                {
                    var leaveType = _leaveTypeAppService.FindLeaveType(leaveApplicationDTO.LeaveTypeId, serviceHeader);

                    if (leaveType != null)
                    {
                        switch ((LeaveDaysCategory)leaveType.DaysCategory)
                        {
                            case LeaveDaysCategory.Working:
                                leaveApplicationDTO.DurationEndDate = _holidayAppService.FindNextWorkingDay(leaveApplicationDTO.DurationStartDate
                                    , leaveApplicationDTO.LeaveDays, serviceHeader);
                                break;
                            case LeaveDaysCategory.Business:
                                leaveApplicationDTO.DurationEndDate = _holidayAppService.FindNextBusinessDay(leaveApplicationDTO.DurationStartDate
                                    , leaveApplicationDTO.LeaveDays, serviceHeader);
                                break;
                            case LeaveDaysCategory.Calendar:
                                // Calendar days need no holiday lookup, so no service header is
                                // passed here.
                                leaveApplicationDTO.DurationEndDate = _holidayAppService.FindNextCalendarDay(leaveApplicationDTO.DurationStartDate
                                    , leaveApplicationDTO.LeaveDays);
                                break;
                        }
                    }
                }

                // Ante-dated applications record leave already taken, so both ends of the range
                // must be today or earlier. For example, a start of yesterday with an end of
                // tomorrow is rejected.
                if (leaveApplicationDTO.Category == (int)LeaveApplicationCategory.AnteDate)
                {
                    if (leaveApplicationDTO.DurationStartDate > DateTime.Today || leaveApplicationDTO.DurationEndDate > DateTime.Today)
                    {
                        throw new InvalidOperationException("Sorry, but date range for ante-dated leave application must be in the past!");
                    }
                }

                // Duration and TimeDuration are built from the final dates, so a recomputed end
                // date is what gets stored.
                var duration = new Duration(leaveApplicationDTO.DurationStartDate, leaveApplicationDTO.DurationEndDate);
                var timeDuration = new TimeDuration(leaveApplicationDTO.TimeDurationStartTime, leaveApplicationDTO.TimeDurationEndTime);


                var leaveApplication = LeaveApplicationFactory.CreateLeaveApplication(leaveApplicationDTO.EmployeeId, leaveApplicationDTO.LeaveTypeId,
                    leaveApplicationDTO.StandInEmployeeId, leaveApplicationDTO.LeaveDays, leaveApplicationDTO.Reason, leaveApplicationDTO.Category, duration,
                    timeDuration);

                // New applications always start as Draft, whatever status the DTO carried.
                leaveApplication.Status = (int)LeaveApplicationStatus.Draft;                
                _leaveApplicationRepository.Add(leaveApplication, serviceHeader);

                // Returns null rather than throwing when nothing was written, so callers must
                // check the result.
                return scope.SaveChanges(serviceHeader) > 0 ? leaveApplication.ProjectedAs<LeaveApplicationDTO>() : null;
            }
        }

        /// <summary>
        /// Rewrites an existing application with the same checks as AddNewLeaveApplication, keeping
        /// its employee and status. Returns true whenever the save does not throw, even when no row
        /// changed, because a SaveChanges result of zero still passes the &gt;= 0 test.
        /// </summary>
        public bool UpdateLeaveApplication(LeaveApplicationDTO leaveApplicationDTO, ServiceHeader serviceHeader)
        {
            LeaveApplicationBindingModel model = leaveApplicationDTO.ProjectedAs<LeaveApplicationBindingModel>();
            model.ValidateAll();

            if (model.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, model.ErrorMessages));

            // Edits are refused while an approval workflow is running for this record. This check
            // runs before the scope opens and before the application is loaded.
            if (_workflowAppService.IsWorkflowInProgress(leaveApplicationDTO.Id, (int)SysPermissionType.LeaveApplication, serviceHeader))
            {
                throw new InvalidOperationException(string.Format("Sorry, but workflow is in progress for this leave application Ref {0}!",
                    leaveApplicationDTO.EmployeeCustomerFullName));
            }

            using (var scope = _dbContextScopeFactory.Create())
            {
                // When no application has this Id, every check and write is skipped and the method
                // still returns true.
                var leaveApplication = _leaveApplicationRepository.Get(leaveApplicationDTO.Id, serviceHeader);

                if (leaveApplication != null)
                {
                    var existingLeaveApplicationSpec = LeaveApplicationSpecifications.ActiveLeaveApplicationWithEmployeeId(leaveApplicationDTO.EmployeeId);

                    // Same active-application rule as on creation; it counts every active
                    // application of the employee.
                    if (_leaveApplicationRepository.AllMatchingCount(existingLeaveApplicationSpec, serviceHeader) != 0)
                    {
                        throw new InvalidOperationException("Sorry, but the selected employee already has an approved leave application!");
                    }

                    var statusSpec = LeaveApplicationSpecifications.LeaveApplicationWithEmployeeId(leaveApplicationDTO.EmployeeId, (int)Infrastructure.Crosscutting.Framework.Utils.LeaveApplicationStatus.Draft
                        , (int)Infrastructure.Crosscutting.Framework.Utils.LeaveApplicationStatus.Pending);

                    var existingLeaveApplications = _leaveApplicationRepository.AllMatching(statusSpec, serviceHeader);

                    if (existingLeaveApplications != null)
                    {
                        // The application being edited is itself Draft or Pending, so it is
                        // excluded before deciding whether others block the edit. Except compares
                        // by the entities' equality, with both sides loaded in the same scope.
                        if (existingLeaveApplications.Except(new List<LeaveApplication>() { leaveApplication }).Any())
                        {
                            throw new InvalidOperationException(
                                string.Format("Sorry, but the selected employee has {0} application(s) currently undergoing processing!",
                                string.Join(",", existingLeaveApplications.Select(x => x.LeaveType.Description))));
                        }
                    }

                    ValidateLeaveBalance(leaveApplicationDTO, serviceHeader);

                    if (leaveApplicationDTO.Category == (int)LeaveApplicationCategory.CurrentDate)
                    {
                        var leaveType = _leaveTypeAppService.FindLeaveType(leaveApplicationDTO.LeaveTypeId, serviceHeader);

                        if (leaveType != null)
                        {
                            switch ((LeaveDaysCategory)leaveType.DaysCategory)
                            {
                                case LeaveDaysCategory.Working:
                                    leaveApplicationDTO.DurationEndDate = _holidayAppService.FindNextWorkingDay(leaveApplicationDTO.DurationStartDate
                                        , leaveApplicationDTO.LeaveDays, serviceHeader);
                                    break;
                                case LeaveDaysCategory.Business:
                                    leaveApplicationDTO.DurationEndDate = _holidayAppService.FindNextBusinessDay(leaveApplicationDTO.DurationStartDate
                                        , leaveApplicationDTO.LeaveDays, serviceHeader);
                                    break;
                                case LeaveDaysCategory.Calendar:
                                    leaveApplicationDTO.DurationEndDate = _holidayAppService.FindNextCalendarDay(leaveApplicationDTO.DurationStartDate
                                        , leaveApplicationDTO.LeaveDays);
                                    break;
                            }
                        }
                    }

                    if (leaveApplicationDTO.Category == (int)LeaveApplicationCategory.AnteDate)
                    {
                        if (leaveApplicationDTO.DurationStartDate > DateTime.Today || leaveApplicationDTO.DurationEndDate > DateTime.Today)
                        {
                            throw new InvalidOperationException("Sorry, but date range for ante-dated leave application must be in the past!");
                        }
                    }

                    var duration = new Duration(leaveApplicationDTO.DurationStartDate, leaveApplicationDTO.DurationEndDate);
                    var timeDuration = new TimeDuration(leaveApplicationDTO.TimeDurationStartTime, leaveApplicationDTO.TimeDurationEndTime);
                    // The employee id comes from the stored application, not the DTO, so an update
                    // cannot move an application to another employee.
                    var newLeaveApplication = LeaveApplicationFactory.CreateLeaveApplication(leaveApplication.EmployeeId, leaveApplicationDTO.LeaveTypeId,
                    leaveApplicationDTO.StandInEmployeeId, leaveApplicationDTO.LeaveDays, leaveApplicationDTO.Reason, leaveApplicationDTO.Category,
                        duration, timeDuration);

                    // Status is carried over so an edit never changes workflow state. Merge
                    // applies the rebuilt entity's values to the stored one.
                    newLeaveApplication.Status = leaveApplication.Status;
                    _leaveApplicationRepository.Merge(leaveApplication, newLeaveApplication, serviceHeader);

                }

                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Applies an approver's decision to a pending application. leaveAuthOption is cast to
        /// WorkflowRecordStatus. Authorized sets the application Authorized and, after a balance
        /// check, posts a debit of its LeaveDays to the ledger. Rejected sets it NotApproved
        /// without touching the ledger. Any other value changes nothing but still saves and reports
        /// success. Returns false when the application is missing or not pending.
        /// </summary>
        public bool AuthorizeLeaveApplication(Guid leaveApplicationId, int leaveAuthOption, ServiceHeader serviceHeader)
        {
            bool IsSuccess = false;
            // Declared outside the scope because the workflow and broker calls at the end need the
            // projected application after the scope is disposed.
            LeaveApplicationDTO leaveApplicationDTO = null;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var leaveApplication = _leaveApplicationRepository.Get(leaveApplicationId, serviceHeader);

                // Only records whose workflow status is Pending can be decided, so a repeated call
                // on a record already decided returns false.
                if (leaveApplication != null && leaveApplication.RecordStatus == (byte)WorkflowRecordStatus.Pending)
                {
                    switch ((WorkflowRecordStatus)leaveAuthOption)
                    {
                        case WorkflowRecordStatus.Authorized:
                            leaveApplication.RecordStatus = (byte)WorkflowRecordStatus.Authorized;
                            leaveApplication.Status = (byte)LeaveApplicationStatus.Authorized;
                            leaveApplication.AuthorizedBy = serviceHeader.ApplicationUserName;
                            // DateTime.Now records the local time of the decision, unlike the
                            // date-only DateTime.Today used in range checks.
                            leaveApplication.AuthorizedDate = DateTime.Now;
                            break;
                        case WorkflowRecordStatus.Rejected:
                            leaveApplication.RecordStatus = (byte)WorkflowRecordStatus.Rejected;
                            leaveApplication.Status = (byte)LeaveApplicationStatus.NotApproved;
                            leaveApplication.AuthorizedBy = serviceHeader.ApplicationUserName;
                            leaveApplication.AuthorizedDate = DateTime.Now;
                            break;
                    }

                    // Projection happens after the status change, so the DTO already shows the
                    // decision. It also supplies LeaveTypeDaysCategory, which avoids a separate
                    // leave-type lookup.
                    leaveApplicationDTO = leaveApplication.ProjectedAs<LeaveApplicationDTO>();

                    // Tests the raw option rather than the updated status. On Rejected the block
                    // below is skipped and only the status change is saved.
                    if (leaveAuthOption == (int)WorkflowRecordStatus.Authorized)
                    {
                        // The balance is checked again here because ledger entries may have
                        // changed since creation. A failure throws, and nothing in the scope is
                        // saved.
                        ValidateLeaveBalance(leaveApplicationDTO, serviceHeader);

                        if (leaveApplicationDTO.Category == (int)LeaveApplicationCategory.CurrentDate)
                        {
                            // The end date is recomputed as at creation, using the holiday
                            // service's answers at the time of authorization.
                            switch ((LeaveDaysCategory)leaveApplicationDTO.LeaveTypeDaysCategory)
                            {
                                case LeaveDaysCategory.Working:
                                    leaveApplicationDTO.DurationEndDate = _holidayAppService.FindNextWorkingDay(leaveApplicationDTO.DurationStartDate
                                        , leaveApplicationDTO.LeaveDays, serviceHeader);
                                    break;
                                case LeaveDaysCategory.Business:
                                    leaveApplicationDTO.DurationEndDate = _holidayAppService.FindNextBusinessDay(leaveApplicationDTO.DurationStartDate
                                        , leaveApplicationDTO.LeaveDays, serviceHeader);
                                    break;
                                case LeaveDaysCategory.Calendar:
                                    leaveApplicationDTO.DurationEndDate = _holidayAppService.FindNextCalendarDay(leaveApplicationDTO.DurationStartDate
                                        , leaveApplicationDTO.LeaveDays);
                                    break;

                            }
                        }

                        var duration = new Duration(leaveApplicationDTO.DurationStartDate, leaveApplicationDTO.DurationEndDate);
                        var timeDuration = new TimeDuration(leaveApplicationDTO.TimeDurationStartTime, leaveApplicationDTO.TimeDurationEndTime);
                        var newLeaveApplication = LeaveApplicationFactory.CreateLeaveApplication(leaveApplication.EmployeeId
                            , leaveApplicationDTO.LeaveTypeId, leaveApplicationDTO.StandInEmployeeId, leaveApplicationDTO.LeaveDays
                            , leaveApplicationDTO.Reason, leaveApplicationDTO.Category, duration, timeDuration);

                        // The decision fields set above are copied onto the rebuilt entity so the
                        // Merge keeps them.
                        newLeaveApplication.Status = leaveApplication.Status;
                        newLeaveApplication.AuthorizedDate = leaveApplication.AuthorizedDate;
                        newLeaveApplication.RecordStatus = leaveApplication.RecordStatus;
                        newLeaveApplication.AuthorizedBy = leaveApplication.AuthorizedBy;
                        _leaveApplicationRepository.Merge(leaveApplication, newLeaveApplication, serviceHeader);

                        // Reference text for the ledger entry: the leave type description, the
                        // category description in parentheses, both dates as dd/MM/yyyy, then a
                        // new line and the reason.
                        var leaveChartOfAccountReference = string.Format("{0}({1}) From {2} To {3}{4}{5}"
                            , leaveApplicationDTO.LeaveTypeDescription, leaveApplicationDTO.CategoryDescription, leaveApplicationDTO.DurationStartDate.ToString("dd/MM/yyyy")
                            , leaveApplicationDTO.DurationEndDate.ToString("dd/MM/yyyy"), Environment.NewLine, leaveApplicationDTO.Reason);

                        // LeaveDays is negated so the entry debits the balance; 5 days posts -5.
                        // The leave type's deductible flag is stored with the entry and decides
                        // how FindEmployeeLeaveHistories counts it.
                        var employeeLeaveHistory = EmployeeLeaveHistoryFactory.CreateEmployeeLeaveHistory(leaveApplicationDTO.EmployeeId, leaveApplicationDTO.LeaveTypeId
                            , leaveApplicationDTO.LeaveDays * -1, leaveChartOfAccountReference, leaveApplicationDTO.LeaveTypeIsDeductible);

                        _employeeLeaveHistoryRepository.Add(employeeLeaveHistory, serviceHeader);
                    }

                    // The scope is saved for both decisions, and >= 0 treats a save that writes
                    // nothing as success.
                    IsSuccess = scope.SaveChanges(serviceHeader) >= 0;
                }
            }

            // The workflow is marked only after the scope has saved, so an exception during the
            // save leaves it unmarked.
            if (IsSuccess)
            {
                _workflowAppService.MarkWorkflowMatched(leaveApplicationId, (int)SysPermissionType.LeaveApplication, serviceHeader);
            }

            // leaveApplicationDTO is always set when IsSuccess is true, since both are assigned in
            // the same branch. Alerts go out only for current-date applications.
            if (IsSuccess && leaveApplicationDTO.Category == (int)LeaveApplicationCategory.CurrentDate)
            {
                _brokerService.ProcessLeaveApprovalAccountAlerts(DMLCommand.None, serviceHeader, leaveApplicationDTO);
            }

            return IsSuccess;
        }

        /// <summary>
        /// Recalls an authorized application that has not yet ended and credits the unused days
        /// back to the ledger. Returns false for a null DTO, or when the stored application is
        /// missing or not Authorized. Throws when the DTO's end date is already past or the DTO
        /// fails validation.
        /// </summary>
        public bool RecallLeaveApplication(LeaveApplicationDTO leaveApplicationDTO, ServiceHeader serviceHeader)
        {
            bool IsSuccess = false;

            if (leaveApplicationDTO == null)
                return IsSuccess;

            // The end date comes from the caller's DTO, not the stored record. An application
            // ending today can still be recalled.
            if (DateTime.Today > leaveApplicationDTO.DurationEndDate)
                throw new InvalidOperationException("Sorry, but the selected leave application has already lapsed!");

            LeaveApplicationBindingModel model = leaveApplicationDTO.ProjectedAs<LeaveApplicationBindingModel>();
            model.ValidateAll();

            if (model.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, model.ErrorMessages));

            using (var scope = _dbContextScopeFactory.Create())
            {
                var leaveApplication = _leaveApplicationRepository.Get(leaveApplicationDTO.Id, serviceHeader);

                // Only Authorized applications can be recalled. A second recall finds the status
                // Recalled and returns false without adding another credit.
                if (leaveApplication != null && leaveApplication.Status == (byte)LeaveApplicationStatus.Authorized)
                {
                    leaveApplication.Status = (byte)LeaveApplicationStatus.Recalled;
                    leaveApplication.RecalledDays = leaveApplicationDTO.RecalledDays;
                    leaveApplication.RecallRemarks = leaveApplicationDTO.RecallRemarks;
                    leaveApplication.RecalledBy = serviceHeader.ApplicationUserName;
                    leaveApplication.RecalledDate = DateTime.Now;

                    // Counts days still ahead from the DTO's dates and days category; see
                    // ComputeOutstandingDays.
                    double outstandingDays = ComputeOutstandingDays(leaveApplicationDTO, serviceHeader);

                    // A stated RecalledDays caps the credit. With 3 days outstanding, recalling 5
                    // credits 3 and recalling 2 credits 2. Without RecalledDays, all outstanding
                    // days are credited.
                    if (leaveApplicationDTO.RecalledDays != null)
                        outstandingDays = Math.Min(leaveApplicationDTO.RecalledDays.Value, outstandingDays);

                    // Reference text is the Recalled status description, a new line, then the
                    // recall remarks.
                    var leaveChartOfAccountReference = string.Format("{0}{1}{2}"
                            , EnumHelper.GetDescription(LeaveApplicationStatus.Recalled), Environment.NewLine, leaveApplicationDTO.RecallRemarks);

                    // The positive amount restores days to the balance. The entry is always marked
                    // deductible, so FindEmployeeLeaveHistories adds it to the running total.
                    var employeeLeaveHistory = EmployeeLeaveHistoryFactory.CreateEmployeeLeaveHistory(leaveApplicationDTO.EmployeeId
                        , leaveApplicationDTO.LeaveTypeId, outstandingDays * 1, leaveChartOfAccountReference, true);

                    _employeeLeaveHistoryRepository.Add(employeeLeaveHistory, serviceHeader);

                    IsSuccess = scope.SaveChanges(serviceHeader) >= 0;
                }
            }

            return IsSuccess;
        }

        /// <summary>
        /// Returns every application projected to DTOs, with no paging or filter.
        /// </summary>
        public List<LeaveApplicationDTO> FindLeaveApplications(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _leaveApplicationRepository.GetAll<LeaveApplicationDTO>(serviceHeader);
            }
        }

        /// <summary>
        /// Uses the same active specification as the creation check, so it lists the applications
        /// that would block a new one.
        /// </summary>
        public List<LeaveApplicationDTO> FindActiveLeaveApplications(Guid employeeId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = LeaveApplicationSpecifications.ActiveLeaveApplicationWithEmployeeId(employeeId);

                return _leaveApplicationRepository.AllMatching<LeaveApplicationDTO>(spec, serviceHeader);
            }
        }

        /// <summary>
        /// Pages through all applications ordered by SequentialId.
        /// </summary>
        public PageCollectionInfo<LeaveApplicationDTO> FindLeaveApplications(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = LeaveApplicationSpecifications.DefaultSpec();

                var orderBy = new List<string> { "SequentialId" };

                return _leaveApplicationRepository.AllMatchingPaged<LeaveApplicationDTO>(spec, pageIndex, pageSize, orderBy
                    , true, serviceHeader);
            }
        }

        /// <summary>
        /// Paged search by free text and a filter value, both interpreted by
        /// LeaveApplicationFullText.
        /// </summary>
        public PageCollectionInfo<LeaveApplicationDTO> FindLeaveApplications(string text, int leaveApplicationFilter, int pageIndex
            , int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = LeaveApplicationSpecifications.LeaveApplicationFullText(text, leaveApplicationFilter);

                var orderBy = new List<string> { "SequentialId" };

                return _leaveApplicationRepository.AllMatchingPaged<LeaveApplicationDTO>(spec, pageIndex, pageSize, orderBy
                    , true, serviceHeader);
            }
        }

        /// <summary>
        /// Paged search by date range, text and filter. When computeOutstandingDays is set, fills
        /// OutstandingDays for each current-date, authorized application on the page whose end date
        /// is after today.
        /// </summary>
        public PageCollectionInfo<LeaveApplicationDTO> FindLeaveApplications(DateTime startDate, DateTime endDate, string text, int leaveApplicationFilter
            , int pageIndex, int pageSize, bool computeOutstandingDays, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = LeaveApplicationSpecifications.LeaveApplicationWithDateRangeAndFullText(startDate, endDate, text, leaveApplicationFilter);

                var orderBy = new List<string> { "SequentialId" };

                var collection = _leaveApplicationRepository.AllMatchingPaged<LeaveApplicationDTO>
                    (spec, pageIndex, pageSize, orderBy, true, serviceHeader);

                // A null or empty page is returned as is, with nothing computed.
                if (collection != null && collection.PageCollection != null && collection.PageCollection.Any())
                {
                    if (computeOutstandingDays)
                    {
                        foreach (var item in collection.PageCollection)
                        {
                            // A failure for one item is swallowed, so the page is still returned
                            // and that item keeps the OutstandingDays it was mapped with.
                            try
                            {
                                // In with a single argument is one equality test, here against
                                // CurrentDate and Authorized.
                                if (item.Category.In((byte)LeaveApplicationCategory.CurrentDate)
                                    && item.Status.In((byte)LeaveApplicationStatus.Authorized)
                                    && item.DurationEndDate > DateTime.Today)
                                {
                                    // Each qualifying item triggers its own holiday lookup inside
                                    // ComputeOutstandingDays.
                                    item.OutstandingDays = ComputeOutstandingDays(item, serviceHeader);
                                }
                            }
                            catch (Exception) { }
                        }
                    }
                }

                return collection;
            }
        }

        /// <summary>
        /// Returns null when no application has this id; InitiateWorkflow relies on that check.
        /// </summary>
        public LeaveApplicationDTO FindLeaveApplication(Guid leaveApplicationId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _leaveApplicationRepository.Get<LeaveApplicationDTO>(leaveApplicationId, serviceHeader);
            }
        }

        /// <summary>
        /// Returns the ledger for one employee and leave type in creation order, with a running
        /// balance on each entry, or null when there are none. ValidateLeaveBalance reads the
        /// current balance from the last entry.
        /// </summary>
        public List<EmployeeLeaveHistoryDTO> FindEmployeeLeaveHistories(Guid employeeId, Guid leaveTypeId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = EmployeeLeaveHistorySpecifications.EmployeeLeaveHistoryWithEmployeeIdAndLeaveTypeId(employeeId, leaveTypeId);

                var collection = _employeeLeaveHistoryRepository.AllMatching(spec, serviceHeader);

                if (collection != null && collection.Any())
                {
                    // Ordering by CreatedDate before the running sum makes the last entry's
                    // CumulativeBalance the current balance.
                    var result = collection.ProjectedAsCollection<EmployeeLeaveHistoryDTO>().OrderBy(x => x.CreatedDate).ToArray();
                    double cumulativeBalance = 0;

                    Array.ForEach(result, item =>
                    {
                        // Deductible entries always change the running total, credits and debits
                        // alike; +10 then -4 gives balances 10 and 6.
                        if (item.IsDeductible)
                        {
                            cumulativeBalance += item.LeaveDays;
                            item.CumulativeBalance = cumulativeBalance;
                        }
                        else
                        {
                            // The test holds when LeaveDays is positive. A non-deductible credit
                            // is added, but a non-deductible debit leaves the total unchanged and
                            // just repeats it. For example, +10 deductible then -3 non-deductible
                            // gives 10 and 10.
                            if (item.LeaveDays * -1 < 0)
                            {
                                cumulativeBalance += item.LeaveDays;
                                item.CumulativeBalance = cumulativeBalance;
                            }
                            else
                            {
                                item.CumulativeBalance = cumulativeBalance;
                            }
                        }
                    });

                    return result.ToList();
                }

                // Callers get null, not an empty list, when the employee has no entries for the
                // type.
                return null;
            }
        }

        #endregion

        #region Others

        /// <summary>
        /// Records a manual ledger adjustment. AdjustmentType decides the sign: Addition keeps
        /// LeaveDays as given and Deduction negates it, so callers pass a positive amount. Other
        /// types pass through unchanged. The DTO's LeaveDays is changed in place, so the caller
        /// sees the signed value.
        /// </summary>
        public EmployeeLeaveHistoryDTO AddNewEmployeeLeaveHistory(EmployeeLeaveHistoryDTO employeeLeaveHistoryDTO, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.Create())
            {
                switch ((EmployeeLeaveHistoryAdjustmentType)employeeLeaveHistoryDTO.AdjustmentType)
                {
                    case EmployeeLeaveHistoryAdjustmentType.Addition:
                        employeeLeaveHistoryDTO.LeaveDays = employeeLeaveHistoryDTO.LeaveDays * 1;
                        break;
                    case EmployeeLeaveHistoryAdjustmentType.Deduction:
                        employeeLeaveHistoryDTO.LeaveDays = employeeLeaveHistoryDTO.LeaveDays * -1;
                        break;
                }

                // The signed LeaveDays is what the factory receives; 3 days with Deduction stores
                // -3.
                var newEmployeeLeaveHistory = EmployeeLeaveHistoryFactory.CreateEmployeeLeaveHistory(employeeLeaveHistoryDTO.EmployeeId, employeeLeaveHistoryDTO.LeaveTypeId,
                    employeeLeaveHistoryDTO.LeaveDays, employeeLeaveHistoryDTO.Reference, employeeLeaveHistoryDTO.IsDeductible);

                _employeeLeaveHistoryRepository.Add(newEmployeeLeaveHistory, serviceHeader);

                // Returns the saved entry as a DTO, or null when nothing was written.
                return scope.SaveChanges(serviceHeader) > 0 ? newEmployeeLeaveHistory.ProjectedAs<EmployeeLeaveHistoryDTO>() : null;
            }
        }

        /// <summary>
        /// Adds ledger entries for the items with an empty Id, signing LeaveDays by adjustment type
        /// as in AddNewEmployeeLeaveHistory. Items that already have an Id are left alone. All
        /// additions share one save, so the method returns false when the list has no new items.
        /// </summary>
        public bool UpdateEmployeeLeaveHistories(List<EmployeeLeaveHistoryDTO> employeeLeaveHistories, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.Create())
            {
                employeeLeaveHistories.ForEach(item =>
                {
                    // An empty Id marks an entry not yet stored.
                    if (item.Id == Guid.Empty)
                    {
                        switch ((EmployeeLeaveHistoryAdjustmentType)item.AdjustmentType)
                        {
                            case EmployeeLeaveHistoryAdjustmentType.Addition:
                                item.LeaveDays = item.LeaveDays * 1;
                                break;
                            case EmployeeLeaveHistoryAdjustmentType.Deduction:
                                item.LeaveDays = item.LeaveDays * -1;
                                break;
                        }

                        var newEmployeeLeaveHistory = EmployeeLeaveHistoryFactory.CreateEmployeeLeaveHistory(item.EmployeeId, item.LeaveTypeId,
                        item.LeaveDays, item.Reference, item.IsDeductible);

                        _employeeLeaveHistoryRepository.Add(newEmployeeLeaveHistory, serviceHeader);
                    }
                });

                return scope.SaveChanges(serviceHeader) > 0;
            }
        }

        /// <summary>
        /// Throws when a deductible leave type's requested LeaveDays exceed the running balance of
        /// the employee's ledger for that type. Without history the balance is 0, so any positive
        /// request fails. A null DTO or a non-deductible type passes.
        /// </summary>
        private void ValidateLeaveBalance(LeaveApplicationDTO leaveApplicationDTO, ServiceHeader serviceHeader)
        {
            if (leaveApplicationDTO != null)
            {
                if (leaveApplicationDTO.LeaveTypeIsDeductible)
                {
                    var cumulativeBalance = (double)0;
                    // FindEmployeeLeaveHistories creates its own read-only scope while the
                    // caller's scope is still open.
                    var history = FindEmployeeLeaveHistories(leaveApplicationDTO.EmployeeId, leaveApplicationDTO.LeaveTypeId, serviceHeader);

                    if (history != null && history.Any())
                    {
                        // TakeLast(1).Sum reads the last entry's running balance; balances 10, 6
                        // and 8 give 8. A request of 8 then passes and one of 8.5 fails.
                        cumulativeBalance = history.TakeLast(1).Sum(x => x.CumulativeBalance);
                    }

                    if (leaveApplicationDTO.LeaveDays > cumulativeBalance)
                    {
                        throw new InvalidOperationException(
                            string.Format("Sorry, but '{0}' working day(s) will exceed the cumulative leave balance of '{1}' day(s) for the selected leave type!"
                            , leaveApplicationDTO.LeaveDays, cumulativeBalance));
                    }
                }
            }
        }

        /// <summary>
        /// Computes the outstanding days of a leave application from today or its start date, whichever is later.
        /// </summary>
        /// <returns>Outstanding days</returns>
        private int ComputeOutstandingDays(LeaveApplicationDTO leaveApplicationDTO, ServiceHeader serviceHeader)
        {
            // Stays 0 for a null DTO or a days category not handled below.
            int outstandingDays = 0;

            if (leaveApplicationDTO != null)
            {
                // Only holidays of the current posting period are considered, whatever the
                // application's dates. A null result is treated as no holidays.
                var holidays = _holidayAppService.FindHolidaysInCurrentPostingPeriod(serviceHeader);

                var holidayDates = new List<DateTime>();
                if (holidays == null)
                {
                    holidays = new List<HolidayDTO>();
                }
                foreach (var item in holidays.Select(h => new { From = h.DurationStartDate, To = h.DurationEndDate }))
                {
                    // Each holiday is expanded to every date from its start to its end inclusive;
                    // a three-day holiday adds three dates.
                    for (var date = item.From; date <= item.To; date = date.AddDays(1))
                    {
                        holidayDates.Add(date);
                    }
                }

                switch ((LeaveDaysCategory)leaveApplicationDTO.LeaveTypeDaysCategory)
                {
                    case LeaveDaysCategory.Working:
                    case LeaveDaysCategory.Business:
                        // Counting starts at the later of the start date and today, stepped back
                        // one day before it is passed on to GetBusinessDay.
                        DateTime startDate = leaveApplicationDTO.DurationStartDate > DateTime.Today ? leaveApplicationDTO.DurationStartDate
                            : DateTime.Today;
                        startDate = startDate.AddDays(-1);

                        // The holiday dates go to both helpers, so this count depends on the
                        // current posting period's holidays.
                        int countOfBusinessDaysUntil = UberUtil.BusinessDaysUntil(UberUtil.GetBusinessDay(startDate, 1, holidayDates),
                            leaveApplicationDTO.DurationEndDate, holidayDates.ToArray());


                        // When the leave has not yet begun, the whole of LeaveDays is outstanding
                        // and replaces the business-day count.
                        countOfBusinessDaysUntil = leaveApplicationDTO.DurationStartDate > DateTime.Today ? (int)Math.Floor(leaveApplicationDTO.LeaveDays) : countOfBusinessDaysUntil;
                        // The result never exceeds the whole days applied for; 4.5 leave days with
                        // a count of 7 gives 4.
                        outstandingDays = Math.Min((int)countOfBusinessDaysUntil, (int)Math.Floor(leaveApplicationDTO.LeaveDays));

                        break;
                    case LeaveDaysCategory.Calendar:
                        // Calendar leave counts whole days from the later of start and today to
                        // the end date. An end three days after today gives 3, then
                        // floor(LeaveDays) caps it.
                        TimeSpan t = leaveApplicationDTO.DurationEndDate - (leaveApplicationDTO.DurationStartDate > DateTime.Today
                            ? leaveApplicationDTO.DurationStartDate : DateTime.Today);

                        outstandingDays = Math.Min(t.Days, (int)Math.Floor(leaveApplicationDTO.LeaveDays));
                        break;
                }
            }

            return outstandingDays;

        }

        /// <summary>
        /// Starts an approval workflow for the application, tagged with the employee's branch and
        /// with the employee's name as secondary reference. Returns false when the application is
        /// not found; otherwise returns the workflow service's result.
        /// </summary>
        public bool InitiateWorkflow(Guid recordId, ServiceHeader serviceHeader)
        {
            // Loaded through the read-only finder, so no write scope is open when the workflow is
            // added.
            var leaveApplicationDTO = FindLeaveApplication(recordId, serviceHeader);

            if (leaveApplicationDTO != null)
            {
                WorkflowDTO workflow = new WorkflowDTO()
                {
                    RecordId = leaveApplicationDTO.Id,
                    BranchId = leaveApplicationDTO.EmployeeBranchId,
                    SystemPermissionType = (int)SysPermissionType.LeaveApplication,
                    SecondaryReference = leaveApplicationDTO.EmployeeCustomerFullName
                };

                return _workflowAppService.AddNewWorkflow(workflow, leaveApplicationDTO.EmployeeId, serviceHeader);
            }

            return false;
        }

        #endregion
    }
}
