/*
 * Records temporary roles granted to employees and the system permissions suppressed under each
 * role, translating between DTOs and domain entities. Write methods open a writable scope from the
 * context-scope factory, build entities through the domain factories, stage them in the
 * repositories and commit with the scope's SaveChanges. Query methods run inside read-only scopes,
 * select rows with specifications and project them to DTOs. The two repositories are linked only
 * through temporary role ids: an employee's active roles are found first, and their ids then
 * select the suppressed permissions. UpdateEmployeeSuppressedPermissions reuses the query method
 * to load the current set before diffing it against the incoming one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.Seedwork;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeTemporaryRoleAgg;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeSuppressedPermissionAgg;
using Domain.MainBoundedContext.ValueObjects;
using Infrastructure.Crosscutting.Framework.Extensions;
using System.Linq.Expressions;
using Application.MainBoundedContext.DTO.Extensions;

namespace Application.MainBoundedContext.HumanResourcesModule.Services
{
    /// <summary>
    /// Clase que representa la cápsula de servicios del agregado EmployeeTemporaryRoleAgg
    /// </summary> 
    public class EmployeeTemporaryRoleAppService : IEmployeeTemporaryRoleAppService
    {
        #region Private

        /// <summary>
        /// Source of unit-of-work scopes: Create gives a writable scope whose SaveChanges commits
        /// the staged repository changes, and CreateReadOnly wraps the queries.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;

        private readonly IRepository<EmployeeTemporaryRole> _employeeTemporaryRoleRepository;

        private readonly IRepository<EmployeeSuppressedPermission> _employeeSuppressedPermissionRepository;

        #endregion

        /// <summary>
        /// Constructor del servicio, requiere por inyección la fábrica de contextos y repositorios necesarios
        /// </summary>
        public EmployeeTemporaryRoleAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<EmployeeTemporaryRole> employeeTemporaryRoleRepository, IRepository<EmployeeSuppressedPermission> employeeSuppressedPermissionRepository)
        {
            // Each dependency is checked up front, so a missing one fails at construction instead
            // of on the first service call.
            if (dbContextScopeFactory == null) throw new System.ArgumentNullException("dbContextScopeFactory");
            if (employeeTemporaryRoleRepository == null) throw new System.ArgumentNullException("employeeTemporaryRoleRepository");
            if (employeeSuppressedPermissionRepository == null) throw new System.ArgumentNullException("employeeSuppressedPermissionRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _employeeTemporaryRoleRepository = employeeTemporaryRoleRepository;
            _employeeSuppressedPermissionRepository = employeeSuppressedPermissionRepository;
        }

        #region IEmployeeTemporaryRoleAppService Members

        /// <summary>
        /// Creates one temporary role record for each comma-separated name in RoleName, all sharing
        /// the DTO's employee, date range, time range and reason. Returns false for a null DTO, and
        /// otherwise true only when the commit writes at least one row.
        /// </summary>
        public bool AddNewEmployeeTemporaryRole(EmployeeTemporaryRoleDTO employeeTemporaryRoleDTO, ServiceHeader serviceHeader)
        {
        	if (employeeTemporaryRoleDTO == null) return false;
        
            using (var scope = _dbContextScopeFactory.Create())
            {
                // The value objects are built once, and the same instances are passed to every
                // role created below.
                var duration = new Duration(employeeTemporaryRoleDTO.DurationStartDate, employeeTemporaryRoleDTO.DurationEndDate);
                var timeDuration = new TimeDuration(employeeTemporaryRoleDTO.TimeDurationStartTime, employeeTemporaryRoleDTO.TimeDurationEndTime);
                // Example: "Admin,Clerk" yields two records. Segments are not trimmed, so "Admin,
                // Clerk" yields " Clerk" with a leading space. A null or empty RoleName splits
                // into one empty string, so a single record with an empty role name is still
                // staged.
                var roleList = (employeeTemporaryRoleDTO.RoleName ?? "").Split(',');

                Array.ForEach(roleList, roleName =>
                    {
                        var newEmployeeTemporaryRole = EmployeeTemporaryRoleFactory.CreateEmployeeTemporaryRole(
	                        employeeTemporaryRoleDTO.EmployeeId,
	                        roleName,
	                        duration,
	                        timeDuration,
	                        employeeTemporaryRoleDTO.Reason
	                    );

				        // New records start with RecordStatus 0 whatever the DTO holds; only the
				        // update path copies the DTO's RecordStatus.
				        newEmployeeTemporaryRole.RecordStatus = 0;

                        _employeeTemporaryRoleRepository.Add(newEmployeeTemporaryRole, serviceHeader);
                    }
                );

                // The commit happens inside the using block, before the scope is disposed, and it
                // saves all the staged adds together.
                return scope.SaveChanges(serviceHeader) > 0;
            }
        }

        /// <summary>
        /// Rewrites an existing temporary role from the DTO. A replacement entity is built with the
        /// factory and handed to the repository's Merge together with the stored entity; the
        /// replacement is never added as a new record.
        /// </summary>
        public bool UpdateEmployeeTemporaryRole(EmployeeTemporaryRoleDTO employeeTemporaryRoleDTO, ServiceHeader serviceHeader)
        {
			// An empty Id cannot identify a stored record, so it is rejected before any scope is
			// opened.
			if (employeeTemporaryRoleDTO == null || employeeTemporaryRoleDTO.Id == Guid.Empty) return false;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var employeeTemporaryRole = _employeeTemporaryRoleRepository.Get(employeeTemporaryRoleDTO.Id, serviceHeader);
                if (employeeTemporaryRole != null)
                {
                    var duration = new Duration(employeeTemporaryRoleDTO.DurationStartDate, employeeTemporaryRoleDTO.DurationEndDate);
                    var timeDuration = new TimeDuration(employeeTemporaryRoleDTO.TimeDurationStartTime, employeeTemporaryRoleDTO.TimeDurationEndTime);

                    var editedEmployeeTemporaryRole = EmployeeTemporaryRoleFactory.CreateEmployeeTemporaryRole(
						employeeTemporaryRoleDTO.EmployeeId,
						employeeTemporaryRoleDTO.RoleName,
						duration,
						timeDuration,
						employeeTemporaryRoleDTO.Reason
					);

			        // Unlike creation, status, remarks and lock state come from the DTO. IsLocked
			        // selects Lock or UnLock, so the edited entity gets an explicit lock state
			        // either way.
			        editedEmployeeTemporaryRole.RecordStatus = (byte)employeeTemporaryRoleDTO.RecordStatus;
			        editedEmployeeTemporaryRole.Remarks = employeeTemporaryRoleDTO.Remarks;
			        if (employeeTemporaryRoleDTO.IsLocked)
				        editedEmployeeTemporaryRole.Lock();
			        else
				        editedEmployeeTemporaryRole.UnLock();

					// Merge receives the stored entity first and the edited copy second, and the
					// argument order matters.
					_employeeTemporaryRoleRepository.Merge(employeeTemporaryRole, editedEmployeeTemporaryRole, serviceHeader);

                    // Because the check is >= 0, the call succeeds even when the commit writes
                    // nothing, for example when no value changed. False comes only from a null
                    // DTO, an empty Id, or an Id with no stored record.
                    return scope.SaveChanges(serviceHeader) >= 0;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Encuentra en el repositorio todos los EmployeeTemporaryRole
        /// </summary>
        /// <returns>Lista de EmployeeTemporaryRole. Null si no existen</returns>
        public List<EmployeeTemporaryRoleDTO> FindEmployeeTemporaryRoles(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = EmployeeTemporaryRoleSpecifications.DefaultSpec();
                // The default specification decides which records are included, and no paging is
                // applied, so every match is projected at once.
                var resultRepo = _employeeTemporaryRoleRepository.AllMatching(spec, serviceHeader);

                return resultRepo != null && resultRepo.Any() ? resultRepo.ProjectedAsCollection<EmployeeTemporaryRoleDTO>() : null;
            }
        }

        /// <summary>
        /// Returns one page of records matching the default specification, ordered by SequentialId,
        /// together with the repository's ItemsCount. Returns null only when the repository returns
        /// no paged result.
        /// </summary>
        public PageCollectionInfo<EmployeeTemporaryRoleDTO> FindEmployeeTemporaryRoles(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = EmployeeTemporaryRoleSpecifications.DefaultSpec();
                // The sort key is passed as a property name in a string, so renaming SequentialId
                // on the entity would not be caught by the compiler.
                var resultRepo = _employeeTemporaryRoleRepository.AllMatchingPaged(spec, pageIndex, pageSize, new List<string>() { "SequentialId" }, true, serviceHeader);

                if (resultRepo != null)
                {
                    var collection = resultRepo.PageCollection.ProjectedAsCollection<EmployeeTemporaryRoleDTO>();
                    var itemsCount = resultRepo.ItemsCount;
                    return new PageCollectionInfo<EmployeeTemporaryRoleDTO>()
                    {
                        PageCollection = collection,
                        ItemsCount = itemsCount,
                    };
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Uses the same paging and ordering as the overload above, but rows are selected by the
        /// full-text specification built from text and employeeFilter; that specification holds the
        /// matching rules.
        /// </summary>
        public PageCollectionInfo<EmployeeTemporaryRoleDTO> FindEmployeeTemporaryRoles(string text, int employeeFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = EmployeeTemporaryRoleSpecifications.EmployeeTemporaryRoleFullText(text, employeeFilter);
                var resultRepo = _employeeTemporaryRoleRepository.AllMatchingPaged(spec, pageIndex, pageSize, new List<string>() { "SequentialId" }, true, serviceHeader);

                if (resultRepo != null)
                {
                    var collection = resultRepo.PageCollection.ProjectedAsCollection<EmployeeTemporaryRoleDTO>();
                    var itemsCount = resultRepo.ItemsCount;
                    return new PageCollectionInfo<EmployeeTemporaryRoleDTO>()
                    {
                        PageCollection = collection,
                        ItemsCount = itemsCount,
                    };
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Encuentra en el repositorio un EmployeeTemporaryRole con un criterio específico
        /// </summary>
        /// <param name="employeeTemporaryRoleId">Id del EmployeeTemporaryRole</param>
        /// <returns>EmployeeTemporaryRole encontrado. Null si no existe</returns>
        public EmployeeTemporaryRoleDTO FindEmployeeTemporaryRole(Guid employeeTemporaryRoleId, ServiceHeader serviceHeader)
        {
            // An empty id returns null without opening a scope or touching the repository.
            if (employeeTemporaryRoleId != Guid.Empty)
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var result = _employeeTemporaryRoleRepository.Get(employeeTemporaryRoleId, serviceHeader);
                    return result != null ? result.ProjectedAs<EmployeeTemporaryRoleDTO>() : null;
                }
            else
                return null;
        }

        /// <summary>
        /// Lists the temporary roles of one employee; an empty employeeId returns null without
        /// querying.
        /// </summary>
        public List<EmployeeTemporaryRoleDTO> FindEmployeeTemporaryRoles(Guid employeeId, ServiceHeader serviceHeader)
        {
            if (employeeId != Guid.Empty)
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var spec = EmployeeTemporaryRoleSpecifications.EmployeeTemporaryRoleWithEmployeeId(employeeId);
                    var resultRepo = _employeeTemporaryRoleRepository.AllMatching(spec, serviceHeader);

                    // Unlike the unfiltered list, there is no Any() check here, so an employee
                    // with no roles is passed to the projection instead of being turned into null.
                    return resultRepo != null ? resultRepo.ProjectedAsCollection<EmployeeTemporaryRoleDTO>() : null;
                }
            else
                return null;
        }

        /// <summary>
        /// Both the role-name lookup and the suppressed-permission lookup below depend on this
        /// method. The specification alone decides which roles count as active. There is no
        /// Guid.Empty guard, so an empty id still reaches the repository.
        /// </summary>
        public List<EmployeeTemporaryRoleDTO> FindActiveEmployeeTemporaryRoles(Guid employeeId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = EmployeeTemporaryRoleSpecifications.ActiveEmployeeTemporaryRoleWithEmployeeId(employeeId);
                var resultRepo = _employeeTemporaryRoleRepository.AllMatching(spec, serviceHeader);

                return resultRepo != null ? resultRepo.ProjectedAsCollection<EmployeeTemporaryRoleDTO>() : null;
            }
        }

        public List<string> FindActiveEmployeeTemporaryRoleNames(Guid employeeId, ServiceHeader serviceHeader)
        {
			// Starting from an empty list means callers always get a non-null list, which is empty
			// when the employee has no active roles.
			var temporaryRoles = new List<string>();

			var activeEmployeeTemporaryRoles = this.FindActiveEmployeeTemporaryRoles(employeeId, serviceHeader);

			if (activeEmployeeTemporaryRoles != null && activeEmployeeTemporaryRoles.Any())
			    temporaryRoles = activeEmployeeTemporaryRoles.Select(x => x.RoleName).ExtendedToList();

            return temporaryRoles;
        }

        /// <summary>
        /// Finds the permission types suppressed for an employee in two steps: first the active
        /// temporary roles, then the suppressed permissions attached to any of those roles' ids. It
        /// always returns a list, empty when there are no active roles or no suppressed
        /// permissions.
        /// </summary>
        public List<int> FindActiveEmployeeSuppressedSystemPermissionTypes(Guid employeeId, ServiceHeader serviceHeader)
        {
            var suppressedPermissions = new List<int>();

            var activeEmployeeTemporaryRoles = this.FindActiveEmployeeTemporaryRoles(employeeId, serviceHeader);

            if (activeEmployeeTemporaryRoles != null && activeEmployeeTemporaryRoles.Any())
            {
                // All active role ids go in one call through the params array, so the lookup is
                // done once instead of once per role.
                var activeEmployeeSuppressedPermissions = this.FindEmployeeSuppressedPermissions(serviceHeader, activeEmployeeTemporaryRoles.Select(x => x.Id).ExtendedToArray());

                if (activeEmployeeSuppressedPermissions != null)
                    suppressedPermissions = activeEmployeeSuppressedPermissions.Select(x => x.SystemPermissionType).ExtendedToList();
            }
            
            return suppressedPermissions;
        }

        /// <summary>
        /// Returns the suppressed permissions attached to any of the given temporary role ids, or
        /// null when none match. UpdateEmployeeSuppressedPermissions uses that null to tell that a
        /// role has no permissions stored yet.
        /// </summary>
        public List<EmployeeSuppressedPermissionDTO> FindEmployeeSuppressedPermissions(ServiceHeader serviceHeader, params Guid[] employeeTemporaryRoleIds)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = EmployeeSuppressedPermissionSpecifications.EmployeeSuppressedPermissionWithEmployeeTemporaryRoleId(employeeTemporaryRoleIds);
                var resultRepo = _employeeSuppressedPermissionRepository.AllMatching(spec, serviceHeader);

                return resultRepo != null && resultRepo.Any() ? resultRepo.ProjectedAsCollection<EmployeeSuppressedPermissionDTO>() : null;
            }
        }

        /// <summary>
        /// Makes the stored suppressed permissions of one temporary role match the given collection
        /// by adding new entries and removing missing ones. Entries that the comparer treats as
        /// equal on both sides are left exactly as stored.
        /// </summary>
        public bool UpdateEmployeeSuppressedPermissions(Guid employeeTemporaryRoleId, List<EmployeeSuppressedPermissionDTO> employeeSuppressedPermissionCollection, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.Create())
            {
                // The current set is read through the query method, which opens its own read-only
                // scope inside this writable one.
                var currentEmployeeSuppressedPermissionCollection = this.FindEmployeeSuppressedPermissions(serviceHeader, employeeTemporaryRoleId);

                if (currentEmployeeSuppressedPermissionCollection != null && currentEmployeeSuppressedPermissionCollection.Any())
                {
                    var currentCollection = (currentEmployeeSuppressedPermissionCollection ?? new List<EmployeeSuppressedPermissionDTO>()).Select(c => c);
                    var newCollection = (employeeSuppressedPermissionCollection ?? new List<EmployeeSuppressedPermissionDTO>()).Select(c => c);

                    // Example: stored {A, B} and incoming {B, C} give intersection {B}, additions
                    // {C} and deletions {A}. Equality is whatever
                    // EmployeeSuppressedPermissionDTOEqualityComparer defines, not reference
                    // identity.
                    var intersection = currentCollection.Intersect(newCollection, new EmployeeSuppressedPermissionDTOEqualityComparer());
                    var additions = newCollection.Except(intersection, new EmployeeSuppressedPermissionDTOEqualityComparer());
                    var deletions = currentCollection.Except(intersection, new EmployeeSuppressedPermissionDTOEqualityComparer());

                    foreach (var employeeSuppressedPermission in additions)
                    {
                        // The new entity takes its role from the employeeTemporaryRoleId argument;
                        // any role id carried by the incoming DTO is ignored.
                        var newEmployeeSuppressedPermission = EmployeeSuppressedPermissionFactory.CreateEmployeeSuppressedPermission(
                            employeeTemporaryRoleId,
                            employeeSuppressedPermission.SystemPermissionType,
                            employeeSuppressedPermission.Reason
                        );

                        _employeeSuppressedPermissionRepository.Add(newEmployeeSuppressedPermission, serviceHeader);
                    }
                    foreach (var employeeSuppressedPermission in deletions)
                    {
                        // Deletions are DTOs, so each one is reloaded by Id to get an entity the
                        // repository can remove. An entry that no longer exists is skipped.
                        var employeeSuppressedPermissionToDelete = _employeeSuppressedPermissionRepository.Get(employeeSuppressedPermission.Id, serviceHeader);

                        if (employeeSuppressedPermissionToDelete != null)
                        {
                            _employeeSuppressedPermissionRepository.Remove(employeeSuppressedPermissionToDelete, serviceHeader);
                        }
                    }
                }
                else
                {
                    // With nothing stored yet, every incoming entry is an addition, and a null
                    // collection adds nothing. In the branch above, by contrast, a null or empty
                    // collection removes every stored entry.
                    foreach (var employeeSuppressedPermission in employeeSuppressedPermissionCollection ?? new List<EmployeeSuppressedPermissionDTO>())
                    {
                        var newEmployeeSuppressedPermission = EmployeeSuppressedPermissionFactory.CreateEmployeeSuppressedPermission(
                            employeeTemporaryRoleId,
                            employeeSuppressedPermission.SystemPermissionType,
                            employeeSuppressedPermission.Reason
                        );

                        _employeeSuppressedPermissionRepository.Add(newEmployeeSuppressedPermission, serviceHeader);
                    }
                }

                // Because the check is >= 0, success is reported even when nothing changed, such
                // as an empty incoming list for a role with no stored permissions.
                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }

        #endregion
    }
}
