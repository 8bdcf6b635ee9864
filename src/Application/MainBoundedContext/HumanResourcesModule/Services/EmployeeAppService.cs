/*
 * Manages employees and their emergency contacts, dependants and referrals, each kept in its own
 * repository. Reads open a scope from CreateReadOnly and return DTOs; the user-name lookups are
 * instead delegated to the user app service. Each write opens a scope from Create and commits with
 * a single SaveChanges. Updates never edit the stored entity: they build a fresh entity through
 * the domain factory and merge it onto the persisted one. Whole-list updates go through
 * ReplaceEmployeeSet, which deletes every matching row and adds the new ones in the same save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.AdministrationModule.Services;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeAgg;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeDependantAgg;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeEmergencyContactAgg;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeReferralAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.HumanResourcesModule.Services
{
    /// <summary>
    /// Employees: the society's staff, each one a customer, with their emergency contacts, dependants and the
    /// customers they referred.
    /// </summary>
    public class EmployeeAppService : IEmployeeAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<Employee> _employeeRepository;
        /// <summary>
        /// Serves only the user-name lookups, which this class hands over instead of querying
        /// employees itself.
        /// </summary>
        private readonly IUserAppService _userAppService;
        private readonly IRepository<EmployeeEmergencyContact> _employeeEmergencyContactRepository;
        private readonly IRepository<EmployeeDependant> _employeeDependantRepository;
        private readonly IRepository<EmployeeReferral> _employeeReferralRepository;

        /// <summary>
        /// Every dependency is required; a null one throws ArgumentNullException naming that
        /// parameter, so no method re-checks the fields.
        /// </summary>
        public EmployeeAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<Employee> employeeRepository, IUserAppService userAppService,
            IRepository<EmployeeEmergencyContact> employeeEmergencyContactRepository, IRepository<EmployeeDependant> employeeDependantRepository,
            IRepository<EmployeeReferral> employeeReferralRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (employeeRepository == null)
                throw new ArgumentNullException("employeeRepository");
            if (userAppService == null)
                throw new ArgumentNullException("userAppService");
            if (employeeEmergencyContactRepository == null)
                throw new ArgumentNullException("employeeEmergencyContactRepository");
            if (employeeDependantRepository == null)
                throw new ArgumentNullException("employeeDependantRepository");
            if (employeeReferralRepository == null)
                throw new ArgumentNullException("employeeReferralRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _employeeRepository = employeeRepository;
            _userAppService = userAppService;
            _employeeEmergencyContactRepository = employeeEmergencyContactRepository;
            _employeeDependantRepository = employeeDependantRepository;
            _employeeReferralRepository = employeeReferralRepository;
        }

        public EmployeeDTO AddNewEmployee(EmployeeDTO employeeDTO, ServiceHeader serviceHeader)
        {
            // A null DTO returns null without opening a scope.
            if (employeeDTO == null)
                return null;

            using (var scope = _dbContextScopeFactory.Create())
            {
                // One employee per customer: adding a second employee for the same CustomerId
                // throws before any entity is built, so nothing is added or saved.
                if (_employeeRepository.AllMatchingCount(EmployeeSpecifications.EmployeeWithCustomerId(employeeDTO.CustomerId), serviceHeader) != 0)
                    throw new InvalidOperationException("Sorry, but the selected customer is already an employee!");

                var employee = EmployeeFactory.CreateEmployee(employeeDTO.CustomerId, employeeDTO.BranchId, employeeDTO.DesignationId, employeeDTO.DepartmentId, employeeDTO.EnforceTextBased2FA);

                // The lock state is set explicitly in both branches, so the new employee always
                // matches the DTO's IsLocked, whatever default the factory gives.
                if (employeeDTO.IsLocked)
                    employee.Lock();
                else
                    employee.UnLock();

                _employeeRepository.Add(employee, serviceHeader);

                // The DTO is projected only after SaveChanges, so a save that throws returns
                // nothing.
                scope.SaveChanges(serviceHeader);

                return employee.ProjectedAs<EmployeeDTO>();
            }
        }

        public bool UpdateEmployee(EmployeeDTO employeeDTO, ServiceHeader serviceHeader)
        {
            // A null DTO or an empty Id gives false without opening a scope.
            if (employeeDTO == null || employeeDTO.Id == Guid.Empty)
                return false;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var persisted = _employeeRepository.Get(employeeDTO.Id, serviceHeader);
                // An id with no stored employee also gives false rather than an exception.
                if (persisted == null)
                    return false;

                // CustomerId comes from the persisted employee, not the DTO, so an update can
                // never move an employee to another customer. Branch, designation, department and
                // EnforceTextBased2FA come from the DTO.
                var current = EmployeeFactory.CreateEmployee(persisted.CustomerId, employeeDTO.BranchId, employeeDTO.DesignationId, employeeDTO.DepartmentId, employeeDTO.EnforceTextBased2FA);

                if (employeeDTO.IsLocked)
                    current.Lock();
                else
                    current.UnLock();

                // The fresh entity is only passed to Merge against the persisted one and is never
                // added to the repository.
                _employeeRepository.Merge(persisted, current, serviceHeader);

                // Any count of zero or more gives true, so an update that changes nothing still
                // reports success.
                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }

        public bool CustomerIsAdministrativeEmployee(Guid customerId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Any employee record for the customer gives true; no other condition is applied.
                return _employeeRepository.AllMatchingCount(EmployeeSpecifications.EmployeeWithCustomerId(customerId), serviceHeader) != 0;
            }
        }

        public List<EmployeeDTO> FindEmployees(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Loads every employee, with no filter or paging.
                return _employeeRepository.GetAll<EmployeeDTO>(serviceHeader);
            }
        }

        /// <summary>
        /// The paged overloads differ only in the specification they hand to the private
        /// FindEmployees helper, which pages in SequentialId order.
        /// </summary>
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
            // Department, text and employeeFilter are combined into one specification, so all
            // three narrow the same page.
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
            // Opens no scope of its own; includeAuthorizedBranches asks the user app service to
            // fill AuthorizedBranches on the returned employee.
            return _userAppService.FindEmployeeByDescription(userName, serviceHeader, includeAuthorizedBranches);
        }

        public EmployeeDTO FindEmployeeByCustomerSerialNumber(int serialNumber, ServiceHeader serviceHeader)
        {
            // Takes the first match, so the result is null when no employee's customer has that
            // serial number.
            return FindFirstEmployee(EmployeeSpecifications.EmployeeWithCustomerSerialNumber(serialNumber), serviceHeader);
        }

        public List<BranchDTO> FindEmployeeAuthorizedBranches(ServiceHeader serviceHeader)
        {
            // Uses the caller's own user name from the header and asks for authorized branches.
            // With no employee for that user the result is null, not an empty list.
            var employeeDTO = FindEmployeeByUserName(serviceHeader.ApplicationUserName, serviceHeader, true);

            return employeeDTO != null ? employeeDTO.AuthorizedBranches : null;
        }

        /// <summary>
        /// Employees of the given branches and departments (all when a list is empty). Employees are not linked to
        /// salary groups or periods here, so those do not narrow the selection.
        /// </summary>
        public List<EmployeeDTO> FindEmployees(SalaryPeriodDTO salaryPeriodDTO, List<SalaryGroupDTO> salaryGroups, List<BranchDTO> branches, List<DepartmentDTO> departments, ServiceHeader serviceHeader)
        {
            // Null lists become empty arrays, so the specification always receives two arrays and
            // never null.
            var branchIds = (branches ?? new List<BranchDTO>()).Select(x => x.Id).ToArray();
            var departmentIds = (departments ?? new List<DepartmentDTO>()).Select(x => x.Id).ToArray();

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _employeeRepository.AllMatching<EmployeeDTO>(EmployeeSpecifications.EmployeeWithBranchIdsAndDepartmentIds(branchIds, departmentIds), serviceHeader);
            }
        }

        /// <summary>
        /// Employees are not linked to salary groups or periods here, so every employee is selected.
        /// </summary>
        public List<EmployeeDTO> FindEmployees(Guid salaryPeriodId, Guid salaryGroupId, ServiceHeader serviceHeader)
        {
            return FindEmployees(serviceHeader);
        }

        public List<EmployeeIdDTO> FindEmployeeIds(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The same unfiltered load as FindEmployees(serviceHeader), projected to
                // EmployeeIdDTO instead.
                return _employeeRepository.GetAll<EmployeeIdDTO>(serviceHeader);
            }
        }

        public EmployeeDTO FindEmployeeByCustomerId(Guid customerId, ServiceHeader serviceHeader)
        {
            // First match or null; since AddNewEmployee refuses a second employee per customer, at
            // most one match is expected.
            return FindFirstEmployee(EmployeeSpecifications.EmployeeWithCustomerId(customerId), serviceHeader);
        }

        public List<EmployeeDTO> FindEmployees(Guid[] employeeIds, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // A null id array becomes empty, so the specification never receives null.
                return _employeeRepository.AllMatching<EmployeeDTO>(EmployeeSpecifications.EmployeeWithIds(employeeIds ?? new Guid[] { }), serviceHeader);
            }
        }

        public List<EmployeeEmergencyContactDTO> FindEmployeeEmergencyContacts(Guid employeeId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _employeeEmergencyContactRepository.AllMatching<EmployeeEmergencyContactDTO>(EmployeeEmergencyContactSpecifications.EmployeeEmergencyContactWithEmployeeId(employeeId), serviceHeader);
            }
        }

        public bool UpdateEmployeeEmergencyContacts(Guid employeeId, List<EmployeeEmergencyContactDTO> employeeEmergencyContacts, ServiceHeader serviceHeader)
        {
            // The employeeId argument is stamped on every new contact, and any EmployeeId inside
            // the DTOs is ignored. Example: with 3 stored contacts and a list of 2, all 3 are
            // removed and 2 are built afresh from the list.
            return ReplaceEmployeeSet(_employeeEmergencyContactRepository, EmployeeEmergencyContactSpecifications.EmployeeEmergencyContactWithEmployeeId(employeeId), employeeEmergencyContacts,
                x => EmployeeEmergencyContactFactory.CreateEmployeeEmergencyContact(employeeId, x.Name, x.Relationship, x.MobileLine, x.Remarks), serviceHeader);
        }

        public EmployeeEmergencyContactDTO AddNewEmployeeEmergencyContact(EmployeeEmergencyContactDTO employeeEmergencyContactDTO, ServiceHeader serviceHeader)
        {
            // A null DTO returns null without opening a scope.
            if (employeeEmergencyContactDTO == null)
                return null;

            using (var scope = _dbContextScopeFactory.Create())
            {
                // EmployeeId is taken from the DTO as given; nothing here checks that such an
                // employee exists.
                var employeeEmergencyContact = EmployeeEmergencyContactFactory.CreateEmployeeEmergencyContact(employeeEmergencyContactDTO.EmployeeId, employeeEmergencyContactDTO.Name, employeeEmergencyContactDTO.Relationship, employeeEmergencyContactDTO.MobileLine, employeeEmergencyContactDTO.Remarks);

                _employeeEmergencyContactRepository.Add(employeeEmergencyContact, serviceHeader);

                scope.SaveChanges(serviceHeader);

                return employeeEmergencyContact.ProjectedAs<EmployeeEmergencyContactDTO>();
            }
        }

        public bool UpdateEmployeeEmergencyContact(EmployeeEmergencyContactDTO employeeEmergencyContactDTO, ServiceHeader serviceHeader)
        {
            // A null DTO or empty Id gives false without opening a scope, and an unknown Id gives
            // false after the lookup.
            if (employeeEmergencyContactDTO == null || employeeEmergencyContactDTO.Id == Guid.Empty)
                return false;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var persisted = _employeeEmergencyContactRepository.Get(employeeEmergencyContactDTO.Id, serviceHeader);
                if (persisted == null)
                    return false;

                // EmployeeId is kept from the persisted contact, so an update cannot move a
                // contact to another employee; only name, relationship, mobile line and remarks
                // change.
                var current = EmployeeEmergencyContactFactory.CreateEmployeeEmergencyContact(persisted.EmployeeId, employeeEmergencyContactDTO.Name, employeeEmergencyContactDTO.Relationship, employeeEmergencyContactDTO.MobileLine, employeeEmergencyContactDTO.Remarks);

                _employeeEmergencyContactRepository.Merge(persisted, current, serviceHeader);

                // Zero or more changes count as success, matching the employee update.
                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }

        public EmployeeEmergencyContactDTO FindEmployeeEmergencyContact(Guid employeeEmergencyContactId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _employeeEmergencyContactRepository.Get<EmployeeEmergencyContactDTO>(employeeEmergencyContactId, serviceHeader);
            }
        }

        public PageCollectionInfo<EmployeeEmergencyContactDTO> FindEmployeeEmergencyContacts(Guid employeeId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Employee and text filters are combined in one specification, and pages follow
                // SequentialId order.
                return _employeeEmergencyContactRepository.AllMatchingPaged<EmployeeEmergencyContactDTO>(EmployeeEmergencyContactSpecifications.EmployeeEmergencyContactWithEmployeeIdAndFullText(employeeId, text), pageIndex, pageSize, new List<string> { "SequentialId" }, true, serviceHeader);
            }
        }

        public List<EmployeeDependantDTO> FindEmployeeDependants(Guid employeeId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _employeeDependantRepository.AllMatching<EmployeeDependantDTO>(EmployeeDependantSpecifications.EmployeeDependantWithEmployeeId(employeeId), serviceHeader);
            }
        }

        public bool UpdateEmployeeDependants(Guid employeeId, List<EmployeeDependantDTO> employeeDependants, ServiceHeader serviceHeader)
        {
            // The same replace-all as for emergency contacts: every stored dependant of the
            // employee is removed, then one is built from each DTO, including its BirthDate, under
            // the employeeId argument.
            return ReplaceEmployeeSet(_employeeDependantRepository, EmployeeDependantSpecifications.EmployeeDependantWithEmployeeId(employeeId), employeeDependants,
                x => EmployeeDependantFactory.CreateEmployeeDependant(employeeId, x.Name, x.Relationship, x.BirthDate, x.Remarks), serviceHeader);
        }

        /// <summary>
        /// A null DTO returns null; otherwise the dependant is built with the DTO's own EmployeeId,
        /// saved, then projected.
        /// </summary>
        public EmployeeDependantDTO AddNewEmployeeDependant(EmployeeDependantDTO employeeDependantDTO, ServiceHeader serviceHeader)
        {
            if (employeeDependantDTO == null)
                return null;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var employeeDependant = EmployeeDependantFactory.CreateEmployeeDependant(employeeDependantDTO.EmployeeId, employeeDependantDTO.Name, employeeDependantDTO.Relationship, employeeDependantDTO.BirthDate, employeeDependantDTO.Remarks);

                _employeeDependantRepository.Add(employeeDependant, serviceHeader);

                scope.SaveChanges(serviceHeader);

                return employeeDependant.ProjectedAs<EmployeeDependantDTO>();
            }
        }

        public bool UpdateEmployeeDependant(EmployeeDependantDTO employeeDependantDTO, ServiceHeader serviceHeader)
        {
            if (employeeDependantDTO == null || employeeDependantDTO.Id == Guid.Empty)
                return false;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var persisted = _employeeDependantRepository.Get(employeeDependantDTO.Id, serviceHeader);
                if (persisted == null)
                    return false;

                // EmployeeId is kept from the persisted dependant, so only name, relationship,
                // birth date and remarks can change.
                var current = EmployeeDependantFactory.CreateEmployeeDependant(persisted.EmployeeId, employeeDependantDTO.Name, employeeDependantDTO.Relationship, employeeDependantDTO.BirthDate, employeeDependantDTO.Remarks);

                _employeeDependantRepository.Merge(persisted, current, serviceHeader);

                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }

        public EmployeeDependantDTO FindEmployeeDependant(Guid employeeDependantId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Maps the stored dependant straight to the DTO through the repository's generic
                // Get.
                return _employeeDependantRepository.Get<EmployeeDependantDTO>(employeeDependantId, serviceHeader);
            }
        }

        public PageCollectionInfo<EmployeeDependantDTO> FindEmployeeDependants(Guid employeeId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _employeeDependantRepository.AllMatchingPaged<EmployeeDependantDTO>(EmployeeDependantSpecifications.EmployeeDependantWithEmployeeIdAndFullText(employeeId, text), pageIndex, pageSize, new List<string> { "SequentialId" }, true, serviceHeader);
            }
        }

        public List<EmployeeReferralDTO> FindEmployeeReferrals(Guid employeeId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _employeeReferralRepository.AllMatching<EmployeeReferralDTO>(EmployeeReferralSpecifications.EmployeeReferralWithEmployeeId(employeeId), serviceHeader);
            }
        }

        public PageCollectionInfo<EmployeeReferralDTO> FindEmployeeReferrals(string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Searches referrals of all employees by text and customerFilter; unlike the
                // overload above, it is not limited to one employee.
                return _employeeReferralRepository.AllMatchingPaged<EmployeeReferralDTO>(EmployeeReferralSpecifications.EmployeeReferralFullText(text, customerFilter), pageIndex, pageSize, new List<string> { "SequentialId" }, true, serviceHeader);
            }
        }

        public EmployeeReferralDTO AddNewEmployeeReferral(EmployeeReferralDTO employeeReferralDTO, ServiceHeader serviceHeader)
        {
            if (employeeReferralDTO == null)
                return null;

            using (var scope = _dbContextScopeFactory.Create())
            {
                // Links the referring employee to the referred customer by their ids, taken from
                // the DTO.
                var employeeReferral = EmployeeReferralFactory.CreateEmployeeReferral(employeeReferralDTO.EmployeeId, employeeReferralDTO.CustomerId, employeeReferralDTO.Remarks);

                _employeeReferralRepository.Add(employeeReferral, serviceHeader);

                scope.SaveChanges(serviceHeader);

                return employeeReferral.ProjectedAs<EmployeeReferralDTO>();
            }
        }

        public bool UpdateEmployeeReferrals(Guid employeeId, List<EmployeeReferralDTO> employeeReferrals, ServiceHeader serviceHeader)
        {
            // A replace-all like the others, except only CustomerId and Remarks are read from each
            // DTO; the referring employee is always the employeeId argument.
            return ReplaceEmployeeSet(_employeeReferralRepository, EmployeeReferralSpecifications.EmployeeReferralWithEmployeeId(employeeId), employeeReferrals,
                x => EmployeeReferralFactory.CreateEmployeeReferral(employeeId, x.CustomerId, x.Remarks), serviceHeader);
        }

        public bool RemoveEmployeeReferrals(List<EmployeeReferralDTO> employeeReferrals, ServiceHeader serviceHeader)
        {
            // A null or empty list returns false without opening a scope, while a completed
            // removal returns true.
            if (employeeReferrals == null || !employeeReferrals.Any())
                return false;

            using (var scope = _dbContextScopeFactory.Create())
            {
                foreach (var employeeReferralDTO in employeeReferrals)
                {
                    // Each referral is looked up by its Id, and ids with no stored referral are
                    // skipped rather than failing the rest.
                    var persisted = _employeeReferralRepository.Get(employeeReferralDTO.Id, serviceHeader);

                    if (persisted != null)
                        _employeeReferralRepository.Remove(persisted, serviceHeader);
                }

                // All removals in the list commit together in one SaveChanges.
                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Replaces the employee's items matched by the specification with new ones made from the given list.
        /// </summary>
        private bool ReplaceEmployeeSet<TEntity, TDTO>(IRepository<TEntity> repository, ISpecification<TEntity> specification, List<TDTO> items, Func<TDTO, TEntity> create, ServiceHeader serviceHeader) where TEntity : Entity
        {
            // Removals and additions are queued in the same scope and committed by one SaveChanges
            // at the end.
            using (var scope = _dbContextScopeFactory.Create())
            {
                // Removal goes by the specification, not by the incoming list, so every stored row
                // the specification matches is deleted; old and new items are never paired up or
                // kept.
                foreach (var persisted in repository.AllMatching(specification, serviceHeader))
                    repository.Remove(persisted, serviceHeader);

                // A null list adds nothing, so passing null clears the employee's whole set.
                foreach (var item in items ?? new List<TDTO>())
                    repository.Add(create(item), serviceHeader);

                // Returns true for any non-negative count, including 0 when the set was already
                // empty and the list was too.
                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }

        private PageCollectionInfo<EmployeeDTO> FindEmployees(ISpecification<Employee> specification, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Every paged employee query sorts on SequentialId with the same flag, so only the
                // specification changes between the public overloads.
                return _employeeRepository.AllMatchingPaged<EmployeeDTO>(specification, pageIndex, pageSize, new List<string> { "SequentialId" }, true, serviceHeader);
            }
        }

        private EmployeeDTO FindFirstEmployee(ISpecification<Employee> specification, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // AllMatching returns the full list of matches before FirstOrDefault picks one,
                // giving null when the list is empty.
                return _employeeRepository.AllMatching<EmployeeDTO>(specification, serviceHeader).FirstOrDefault();
            }
        }
    }
}
