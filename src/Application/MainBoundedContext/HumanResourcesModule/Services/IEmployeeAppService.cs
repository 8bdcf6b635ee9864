/*
 * Declares the application-layer operations for employees and their related emergency contacts,
 * dependants and referrals. Each of these record kinds has add, update and find operations.
 * Contacts, dependants and referrals can also be updated for one employee as a whole list, and
 * referrals can be removed in bulk. Employees can be found by id, an id array, user name, customer
 * id or customer serial number. They can also be listed in full, returned as ids only, paged with
 * text and filter codes, or selected by salary period and group. Every member takes a
 * ServiceHeader.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Infrastructure.Crosscutting.Framework.Utils;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.HumanResourcesModule.Services
{
    public interface IEmployeeAppService
    {
        EmployeeDTO AddNewEmployee(EmployeeDTO employeeDTO, ServiceHeader serviceHeader);
        bool UpdateEmployee(EmployeeDTO employeeDTO, ServiceHeader serviceHeader);
        /// <summary>
        /// Takes a customer id rather than an employee id and answers only with a flag.
        /// </summary>
        bool CustomerIsAdministrativeEmployee(Guid customerId, ServiceHeader serviceHeader);
        List<EmployeeDTO> FindEmployees(ServiceHeader serviceHeader);
        PageCollectionInfo<EmployeeDTO> FindEmployees(int pageIndex, int pageSize, ServiceHeader serviceHeader);
        PageCollectionInfo<EmployeeDTO> FindEmployees(string text,int employeeFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        PageCollectionInfo<EmployeeDTO> FindEmployees(Guid departmentId, string text, int employeeFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        EmployeeDTO FindEmployee(Guid employeeId, ServiceHeader serviceHeader);
        /// <summary>
        /// The optional includeAuthorizedBranches flag defaults to false and comes after the
        /// ServiceHeader, so callers can leave it out.
        /// </summary>
        EmployeeDTO FindEmployeeByUserName(string userName, ServiceHeader serviceHeader, bool includeAuthorizedBranches = false);
        EmployeeDTO FindEmployeeByCustomerSerialNumber(Int32 serialNumber, ServiceHeader serviceHeader);
        /// <summary>
        /// Takes no employee or user argument, so the branches returned can depend only on what the
        /// ServiceHeader carries.
        /// </summary>
        List<Application.MainBoundedContext.DTO.AdministrationModule.BranchDTO> FindEmployeeAuthorizedBranches(ServiceHeader serviceHeader);
        /// <summary>
        /// Selects by one salary period together with lists of salary groups, branches and
        /// departments. The overload below narrows by a single salary period id and salary group id
        /// instead.
        /// </summary>
        List<EmployeeDTO> FindEmployees(SalaryPeriodDTO salaryPeriodDTO, List<SalaryGroupDTO> salaryGroups, List<DTO.AdministrationModule.BranchDTO> branches, List<DepartmentDTO> departments, ServiceHeader serviceHeader);
        List<EmployeeDTO> FindEmployees(Guid salaryPeriodId, Guid salaryGroupId, ServiceHeader serviceHeader);
        /// <summary>
        /// Returns EmployeeIdDTO items rather than full EmployeeDTO objects.
        /// </summary>
        List<EmployeeIdDTO> FindEmployeeIds(ServiceHeader serviceHeader);
        List<EmployeeEmergencyContactDTO> FindEmployeeEmergencyContacts(Guid employeeId, ServiceHeader serviceHeader);
        /// <summary>
        /// The list-based update methods pass the employee id separately from the collection. The
        /// single-item methods further down each take one DTO.
        /// </summary>
        bool UpdateEmployeeEmergencyContacts(Guid employeeId, List<EmployeeEmergencyContactDTO> employeeEmergencyContacts, ServiceHeader serviceHeader);
        List<EmployeeDependantDTO> FindEmployeeDependants(Guid employeeId, ServiceHeader serviceHeader);
        bool UpdateEmployeeDependants(Guid employeeId, List<EmployeeDependantDTO> employeeDependants, ServiceHeader serviceHeader);
        List<EmployeeReferralDTO> FindEmployeeReferrals(Guid employeeId, ServiceHeader serviceHeader);
        /// <summary>
        /// Takes no employee id and filters by text and a customer filter code, unlike the overload
        /// above, which takes only an employee id.
        /// </summary>
        PageCollectionInfo<EmployeeReferralDTO> FindEmployeeReferrals(string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        EmployeeReferralDTO AddNewEmployeeReferral(EmployeeReferralDTO employeeReferralDTO, ServiceHeader serviceHeader);
        bool UpdateEmployeeReferrals(Guid employeeId, List<EmployeeReferralDTO> employeeReferrals, ServiceHeader serviceHeader);
        /// <summary>
        /// Removal takes referral DTOs rather than ids and has no employee id parameter.
        /// </summary>
        bool RemoveEmployeeReferrals(List<EmployeeReferralDTO> employeeReferrals, ServiceHeader serviceHeader);
        EmployeeDTO FindEmployeeByCustomerId(Guid customerId, ServiceHeader serviceHeader);
        List<EmployeeDTO> FindEmployees(Guid[] employeeIds, ServiceHeader serviceHeader);
        EmployeeEmergencyContactDTO AddNewEmployeeEmergencyContact(EmployeeEmergencyContactDTO employeeEmergencyContactDTO, ServiceHeader serviceHeader);
        bool UpdateEmployeeEmergencyContact(EmployeeEmergencyContactDTO employeeEmergencyContactDTO, ServiceHeader serviceHeader);
        EmployeeEmergencyContactDTO FindEmployeeEmergencyContact(Guid employeeEmergencyContactId, ServiceHeader serviceHeader);
        /// <summary>
        /// Paged per-employee lookups of contacts and dependants filter by text within the given
        /// employee id.
        /// </summary>
        PageCollectionInfo<EmployeeEmergencyContactDTO> FindEmployeeEmergencyContacts(Guid employeeId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        EmployeeDependantDTO AddNewEmployeeDependant(EmployeeDependantDTO employeeDependantDTO, ServiceHeader serviceHeader);
        bool UpdateEmployeeDependant(EmployeeDependantDTO employeeDependantDTO, ServiceHeader serviceHeader);
        EmployeeDependantDTO FindEmployeeDependant(Guid employeeDependantId, ServiceHeader serviceHeader);
        PageCollectionInfo<EmployeeDependantDTO> FindEmployeeDependants(Guid employeeId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
    }
}
