/*
 * Works out the branches an employee may act in. The employee's own branch is read in a read-only
 * scope and projected to BranchDTO. Then the branch named by
 * FindActiveTemporaryAccessControlByEmployeeId is appended through the other service. When the
 * employee exists, the home branch comes first in the list.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.AdministrationModule.Services
{
    /// <summary>
    /// An employee is authorized at the home branch and, while an active temporary access control lasts, at
    /// the branch that it grants.
    /// </summary>
    public class AuthorizationAppService : IAuthorizationAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<Employee> _employeeRepository;
        private readonly ITemporaryAccessControlAppService _temporaryAccessControlAppService;

        public AuthorizationAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<Employee> employeeRepository, ITemporaryAccessControlAppService temporaryAccessControlAppService)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (employeeRepository == null)
                throw new ArgumentNullException("employeeRepository");
            if (temporaryAccessControlAppService == null)
                throw new ArgumentNullException("temporaryAccessControlAppService");

            _dbContextScopeFactory = dbContextScopeFactory;
            _employeeRepository = employeeRepository;
            _temporaryAccessControlAppService = temporaryAccessControlAppService;
        }

        public List<BranchDTO> GetBranchesForEmployee(Guid employeeId, ServiceHeader serviceHeader)
        {
            var branches = new List<BranchDTO>();

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var employee = _employeeRepository.Get(employeeId, serviceHeader);
                // An unknown employee gets an empty list, and the temporary access control is then
                // not looked up at all.
                if (employee == null)
                    return branches;

                branches.Add(employee.Branch.ProjectedAs<BranchDTO>());
            }

            // This lookup runs after the read-only scope has closed, through
            // ITemporaryAccessControlAppService rather than a repository.
            var temporaryAccessControlDTO = _temporaryAccessControlAppService.FindActiveTemporaryAccessControlByEmployeeId(employeeId, serviceHeader);
            // The Exists check keeps out duplicates: a grant for the home branch itself adds
            // nothing, so the list holds one or two entries. The added DTO carries only Id, Code
            // and Description, taken from the grant.
            if (temporaryAccessControlDTO != null && !branches.Exists(x => x.Id == temporaryAccessControlDTO.BranchId))
                branches.Add(new BranchDTO { Id = temporaryAccessControlDTO.BranchId, Code = temporaryAccessControlDTO.BranchCode, Description = temporaryAccessControlDTO.BranchDescription });

            return branches;
        }
    }
}
