/*
 * Declares the synchronous contract for leave applications: creating, updating, authorizing and
 * recalling them, and listing them in full, per employee or in filtered pages. It also covers
 * reading and saving each employee's leave history per leave type, and starting a workflow for a
 * record.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.HumanResourcesModule.Services
{
    public interface ILeaveApplicationAppService
    {
        LeaveApplicationDTO AddNewLeaveApplication(LeaveApplicationDTO leaveApplicationDTO, ServiceHeader serviceHeader);

        bool UpdateLeaveApplication(LeaveApplicationDTO leaveApplicationDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// The authorization choice travels as an int beside the application id rather than inside
        /// a DTO.
        /// </summary>
        bool AuthorizeLeaveApplication(Guid leaveApplicationId, int leaveAuthOption, ServiceHeader serviceHeader);

        bool RecallLeaveApplication(LeaveApplicationDTO leaveApplicationDTO, ServiceHeader serviceHeader);

        List<LeaveApplicationDTO> FindLeaveApplications(ServiceHeader serviceHeader);

        List<LeaveApplicationDTO> FindActiveLeaveApplications(Guid employeeId, ServiceHeader serviceHeader);

        PageCollectionInfo<LeaveApplicationDTO> FindLeaveApplications(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        PageCollectionInfo<LeaveApplicationDTO> FindLeaveApplications(string text, int leaveApplicationFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// The widest listing overload adds a date range and a computeOutstandingDays flag to the
        /// text and filter search.
        /// </summary>
        PageCollectionInfo<LeaveApplicationDTO> FindLeaveApplications(DateTime startDate, DateTime endDate, string text, int leaveApplicationFilter, int pageIndex, int pageSize, bool computeOutstandingDays, ServiceHeader serviceHeader);

        LeaveApplicationDTO FindLeaveApplication(Guid leaveApplicationId, ServiceHeader serviceHeader);

        List<EmployeeLeaveHistoryDTO> FindEmployeeLeaveHistories(Guid employeeId, Guid leaveTypeId, ServiceHeader serviceHeader);

        EmployeeLeaveHistoryDTO AddNewEmployeeLeaveHistory(EmployeeLeaveHistoryDTO employeeLeaveHistoryDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Histories are updated as a list in one call, which returns a single bool for the whole
        /// set.
        /// </summary>
        bool UpdateEmployeeLeaveHistories(List<EmployeeLeaveHistoryDTO> employeeLeaveHistories, ServiceHeader serviceHeader);

        bool InitiateWorkflow(Guid recordId, ServiceHeader serviceHeader);
    }
}
