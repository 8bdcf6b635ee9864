using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.AdministrationModule.Services;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.HumanResourcesModule.Services
{
    /// <summary>
    /// Employees: the society's staff, each one a customer. Payroll selection, emergency contacts, dependants
    /// and referrals have no domain here and are not supported.
    /// </summary>
    public class EmployeeAppService : IEmployeeAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<Employee> _employeeRepository;
        private readonly IUserAppService _userAppService;

        public EmployeeAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<Employee> employeeRepository, IUserAppService userAppService)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (employeeRepository == null)
                throw new ArgumentNullException("employeeRepository");
            if (userAppService == null)
                throw new ArgumentNullException("userAppService");

            _dbContextScopeFactory = dbContextScopeFactory;
            _employeeRepository = employeeRepository;
            _userAppService = userAppService;
        }

        public EmployeeDTO AddNewEmployee(EmployeeDTO employeeDTO, ServiceHeader serviceHeader)
        {
            if (employeeDTO == null)
                return null;

            using (var scope = _dbContextScopeFactory.Create())
            {
                if (_employeeRepository.AllMatchingCount(EmployeeSpecifications.EmployeeWithCustomerId(employeeDTO.CustomerId), serviceHeader) != 0)
                    throw new InvalidOperationException("Sorry, but the selected customer is already an employee!");

                var employee = EmployeeFactory.CreateEmployee(employeeDTO.CustomerId, employeeDTO.BranchId, employeeDTO.DesignationId, employeeDTO.DepartmentId, employeeDTO.EnforceTextBased2FA);

                if (employeeDTO.IsLocked)
                    employee.Lock();
                else
                    employee.UnLock();

                _employeeRepository.Add(employee, serviceHeader);

                scope.SaveChanges(serviceHeader);

                return employee.ProjectedAs<EmployeeDTO>();
            }
        }

        public bool UpdateEmployee(EmployeeDTO employeeDTO, ServiceHeader serviceHeader)
        {
            if (employeeDTO == null || employeeDTO.Id == Guid.Empty)
                return false;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var persisted = _employeeRepository.Get(employeeDTO.Id, serviceHeader);
                if (persisted == null)
                    return false;

                var current = EmployeeFactory.CreateEmployee(persisted.CustomerId, employeeDTO.BranchId, employeeDTO.DesignationId, employeeDTO.DepartmentId, employeeDTO.EnforceTextBased2FA);

                if (employeeDTO.IsLocked)
                    current.Lock();
                else
                    current.UnLock();

                _employeeRepository.Merge(persisted, current, serviceHeader);

                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }

        public bool CustomerIsAdministrativeEmployee(Guid customerId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _employeeRepository.AllMatchingCount(EmployeeSpecifications.EmployeeWithCustomerId(customerId), serviceHeader) != 0;
            }
        }

        public List<EmployeeDTO> FindEmployees(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _employeeRepository.GetAll<EmployeeDTO>(serviceHeader);
            }
        }

        public PageCollectionInfo<EmployeeDTO> FindEmployees(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            return FindEmployees(EmployeeSpecifications.DefaultSpec(), pageIndex, pageSize, serviceHeader);
        }

        public PageCollectionInfo<EmployeeDTO> FindEmployees(string text, int employeeFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            return FindEmployees(EmployeeSpecifications.EmployeeFullText(text, employeeFilter), pageIndex, pageSize, serviceHeader);
        }

        public PageCollectionInfo<EmployeeDTO> FindEmployees(Guid departmentId, string text, int employeeFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            return FindEmployees(EmployeeSpecifications.EmployeeWithDepartmentId(departmentId, text, employeeFilter), pageIndex, pageSize, serviceHeader);
        }

        public EmployeeDTO FindEmployee(Guid employeeId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _employeeRepository.Get<EmployeeDTO>(employeeId, serviceHeader);
            }
        }

        public EmployeeDTO FindEmployeeByUserName(string userName, ServiceHeader serviceHeader, bool includeAuthorizedBranches = false)
        {
            return _userAppService.FindEmployeeByDescription(userName, serviceHeader, includeAuthorizedBranches);
        }

        public EmployeeDTO FindEmployeeByCustomerSerialNumber(int serialNumber, ServiceHeader serviceHeader)
        {
            return FindFirstEmployee(EmployeeSpecifications.EmployeeWithCustomerSerialNumber(serialNumber), serviceHeader);
        }

        public List<BranchDTO> FindEmployeeAuthorizedBranches(ServiceHeader serviceHeader)
        {
            var employeeDTO = FindEmployeeByUserName(serviceHeader.ApplicationUserName, serviceHeader, true);

            return employeeDTO != null ? employeeDTO.AuthorizedBranches : null;
        }

        public List<EmployeeDTO> FindEmployees(SalaryPeriodDTO salaryPeriodDTO, List<SalaryGroupDTO> salaryGroups, List<BranchDTO> branches, List<DepartmentDTO> departments, ServiceHeader serviceHeader)
        {
            throw new NotSupportedException("Payroll selection of employees is not supported.");
        }

        public List<EmployeeDTO> FindEmployees(Guid salaryPeriodId, Guid salaryGroupId, ServiceHeader serviceHeader)
        {
            throw new NotSupportedException("Payroll selection of employees is not supported.");
        }

        public List<EmployeeIdDTO> FindEmployeeIds(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _employeeRepository.GetAll<EmployeeIdDTO>(serviceHeader);
            }
        }

        public EmployeeDTO FindEmployeeByCustomerId(Guid customerId, ServiceHeader serviceHeader)
        {
            return FindFirstEmployee(EmployeeSpecifications.EmployeeWithCustomerId(customerId), serviceHeader);
        }

        public List<EmployeeDTO> FindEmployees(Guid[] employeeIds, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _employeeRepository.AllMatching<EmployeeDTO>(EmployeeSpecifications.EmployeeWithIds(employeeIds ?? new Guid[] { }), serviceHeader);
            }
        }

        public List<EmployeeEmergencyContactDTO> FindEmployeeEmergencyContacts(Guid employeeId, ServiceHeader serviceHeader)
        {
            throw new NotSupportedException("Employee emergency contacts are not supported.");
        }

        public bool UpdateEmployeeEmergencyContacts(Guid employeeId, List<EmployeeEmergencyContactDTO> employeeEmergencyContacts, ServiceHeader serviceHeader)
        {
            throw new NotSupportedException("Employee emergency contacts are not supported.");
        }

        public EmployeeEmergencyContactDTO AddNewEmployeeEmergencyContact(EmployeeEmergencyContactDTO employeeEmergencyContactDTO, ServiceHeader serviceHeader)
        {
            throw new NotSupportedException("Employee emergency contacts are not supported.");
        }

        public bool UpdateEmployeeEmergencyContact(EmployeeEmergencyContactDTO employeeEmergencyContactDTO, ServiceHeader serviceHeader)
        {
            throw new NotSupportedException("Employee emergency contacts are not supported.");
        }

        public EmployeeEmergencyContactDTO FindEmployeeEmergencyContact(Guid employeeEmergencyContactId, ServiceHeader serviceHeader)
        {
            throw new NotSupportedException("Employee emergency contacts are not supported.");
        }

        public PageCollectionInfo<EmployeeEmergencyContactDTO> FindEmployeeEmergencyContacts(Guid employeeId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            throw new NotSupportedException("Employee emergency contacts are not supported.");
        }

        public List<EmployeeDependantDTO> FindEmployeeDependants(Guid employeeId, ServiceHeader serviceHeader)
        {
            throw new NotSupportedException("Employee dependants are not supported.");
        }

        public bool UpdateEmployeeDependants(Guid employeeId, List<EmployeeDependantDTO> employeeDependants, ServiceHeader serviceHeader)
        {
            throw new NotSupportedException("Employee dependants are not supported.");
        }

        public EmployeeDependantDTO AddNewEmployeeDependant(EmployeeDependantDTO employeeDependantDTO, ServiceHeader serviceHeader)
        {
            throw new NotSupportedException("Employee dependants are not supported.");
        }

        public bool UpdateEmployeeDependant(EmployeeDependantDTO employeeDependantDTO, ServiceHeader serviceHeader)
        {
            throw new NotSupportedException("Employee dependants are not supported.");
        }

        public EmployeeDependantDTO FindEmployeeDependant(Guid employeeDependantId, ServiceHeader serviceHeader)
        {
            throw new NotSupportedException("Employee dependants are not supported.");
        }

        public PageCollectionInfo<EmployeeDependantDTO> FindEmployeeDependants(Guid employeeId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            throw new NotSupportedException("Employee dependants are not supported.");
        }

        public List<EmployeeReferralDTO> FindEmployeeReferrals(Guid employeeId, ServiceHeader serviceHeader)
        {
            throw new NotSupportedException("Employee referrals are not supported.");
        }

        public PageCollectionInfo<EmployeeReferralDTO> FindEmployeeReferrals(string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            throw new NotSupportedException("Employee referrals are not supported.");
        }

        public EmployeeReferralDTO AddNewEmployeeReferral(EmployeeReferralDTO employeeReferralDTO, ServiceHeader serviceHeader)
        {
            throw new NotSupportedException("Employee referrals are not supported.");
        }

        public bool UpdateEmployeeReferrals(Guid employeeId, List<EmployeeReferralDTO> employeeReferrals, ServiceHeader serviceHeader)
        {
            throw new NotSupportedException("Employee referrals are not supported.");
        }

        public bool RemoveEmployeeReferrals(List<EmployeeReferralDTO> employeeReferrals, ServiceHeader serviceHeader)
        {
            throw new NotSupportedException("Employee referrals are not supported.");
        }

        private PageCollectionInfo<EmployeeDTO> FindEmployees(ISpecification<Employee> specification, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _employeeRepository.AllMatchingPaged<EmployeeDTO>(specification, pageIndex, pageSize, new List<string> { "SequentialId" }, true, serviceHeader);
            }
        }

        private EmployeeDTO FindFirstEmployee(ISpecification<Employee> specification, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _employeeRepository.AllMatching<EmployeeDTO>(specification, serviceHeader).FirstOrDefault();
            }
        }
    }
}
