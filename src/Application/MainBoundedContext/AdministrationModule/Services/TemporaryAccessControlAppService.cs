/*
 * Records, looks up, updates and pages temporary access control entries for employees, together
 * with the role grants and suppressed permissions attached to each entry. Each write method opens
 * a database context scope from the factory, queues work on the repositories and commits it with
 * one SaveChanges call. Each read opens a read-only scope and projects entities into DTOs. The
 * by-employee child lookups run in two steps: they first resolve the employee's single active
 * entry, then query its roles or suppressed permissions by that entry's Id. The two child-list
 * updates compare the stored set with an incoming list, add what is new and remove what is gone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.TemporaryAccessControlAgg;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.TemporaryAccessControlRoleAgg;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.TemporaryAccessControlSuppressedPermissionAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.AdministrationModule.Services
{
    /// <summary>
    /// Provides access to Administration Module temporary access control business operations
    /// </summary>
    public class TemporaryAccessControlAppService : ITemporaryAccessControlAppService
    {
        #region Private Fields
        
        /// <summary>
        /// Creates the context scopes that every public method opens with using; changes queued on
        /// the repositories are committed only when a write scope's SaveChanges is called.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        /// <summary>
        /// Repository for the entry aggregate itself, read by Id, by employee specification and in
        /// pages, and written by the add and update methods.
        /// </summary>
        private readonly IRepository<TemporaryAccessControl> _temporaryAccessControlRepository;
        /// <summary>
        /// Repository for the role rows that point to an entry by its Id; used by the role lookup
        /// and by the role reconciliation.
        /// </summary>
        private readonly IRepository<TemporaryAccessControlRole> _temporaryAccessControlRoleRepository;
        /// <summary>
        /// Repository for the suppressed permission rows that point to an entry by its Id; these
        /// are handled the same way as the roles.
        /// </summary>
        private readonly IRepository<TemporaryAccessControlSuppressedPermission> _temporaryAccessControlSuppressedPermissionRepository;
        /// <summary>
        /// Read only by the full-text listing, which takes the SQL text search mode from the
        /// service broker settings.
        /// </summary>
        private readonly IServiceBrokerConfigOptions _serviceBrokerConfigOptions;
        #endregion Private Fields

        #region Constructor
        
        /// <summary>
        /// Initializes a new instance of the <see cref="TemporaryAccessControlAppService" /> class.
        /// </summary>
        /// <param name="dbContextScopeFactory">The database context scope factory.</param>
        /// <param name="temporaryAccessControlRepository">The temporary access control repository</param>
        /// <param name="temporaryAccessControlRoleRepository">The temporary access control role repository</param>
        /// <param name="temporaryAccessControlSuppressedPermissionRepository">The temporary access control suppressed permission repository</param>
        /// <param name="serviceBrokerConfigOptions">The service broker configuration options.</param>
        /// <exception cref="System.ArgumentNullException">
        /// dbContextScopeFactory
        /// or
        /// temporaryAccessControlRepository
        /// or
        /// temporaryAccessControlRoleRepository
        /// or
        /// temporaryAccessControlSuppressedPermissionRepository
        /// or
        /// serviceBrokerConfigOptions
        /// </exception>
        public TemporaryAccessControlAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<TemporaryAccessControl> temporaryAccessControlRepository, IRepository<TemporaryAccessControlRole> temporaryAccessControlRoleRepository, IRepository<TemporaryAccessControlSuppressedPermission> temporaryAccessControlSuppressedPermissionRepository, IServiceBrokerConfigOptions serviceBrokerConfigOptions)
        {
            // Each dependency is checked in turn before any field is assigned, so a partly built
            // service is never returned; the first null argument found is the one named in the
            // exception.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (temporaryAccessControlRepository == null)
                throw new ArgumentNullException("temporaryAccessControlRepository");

            if (temporaryAccessControlRoleRepository == null)
                throw new ArgumentNullException("temporaryAccessControlRoleRepository");

            if (temporaryAccessControlSuppressedPermissionRepository == null)
                throw new ArgumentNullException("temporaryAccessControlSuppressedPermissionRepository");

            if (serviceBrokerConfigOptions == null)
                throw new ArgumentNullException("serviceBrokerConfigOptions");

            // The fields are readonly, so these references stay fixed for the life of the service.
            _dbContextScopeFactory = dbContextScopeFactory;
            _temporaryAccessControlRepository = temporaryAccessControlRepository;
            _temporaryAccessControlRoleRepository = temporaryAccessControlRoleRepository;
            _temporaryAccessControlSuppressedPermissionRepository = temporaryAccessControlSuppressedPermissionRepository;
            _serviceBrokerConfigOptions = serviceBrokerConfigOptions;
        }

        #endregion Constructor

        #region ITemporaryAccessControlAppService Members

        /// <summary>
        /// Adds the new temporary access control.
        /// </summary>
        /// <param name="temporaryAccessControlDTO">The temporary access control dto.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        /// <exception cref="System.InvalidOperationException"></exception>
        public TemporaryAccessControlDTO AddNewTemporaryAccessControl(TemporaryAccessControlDTO temporaryAccessControlDTO, ServiceHeader serviceHeader)
        {
            // A null DTO returns null instead of throwing, so callers must read null as "nothing
            // was added".
            if (temporaryAccessControlDTO == null)
                return null;

            // One write scope covers both the duplicate check and the insert, so both run against
            // the same context.
            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                // Any stored entry for the employee blocks a new one, whatever its dates or
                // status, because the plain employee specification is used here and not the
                // active-only one.
                var spec = TemporaryAccessControlSpecifications.TemporaryAccessControlWithEmployeeId(temporaryAccessControlDTO.EmployeeId);
                var lstTemporaryAccessControl = _temporaryAccessControlRepository.AllMatching(spec, serviceHeader);

                // Example: an employee who already has one entry makes Any() true, so the
                // exception is thrown before anything is added or saved.
                if (lstTemporaryAccessControl != null && lstTemporaryAccessControl.Any())
                {
                    const string errorMessage = "Sorry, but the selected employee already exists in the temporary access control register!";
                    throw new InvalidOperationException(errorMessage);
                }

                // The DTO's date pair and its daily time pair become value objects here, so any
                // checks in their constructors run before the entity is built.
                Duration duration = new Duration(temporaryAccessControlDTO.DurationStartDate,
                                                 temporaryAccessControlDTO.DurationEndDate);

                TimeDuration timeDuration = new TimeDuration(temporaryAccessControlDTO.TimeDurationStartTime,
                                                             temporaryAccessControlDTO.TimeDurationEndTime);

                // The factory receives only the employee, branch, designation, the two durations
                // and the reason; the DTO's remarks and lock flag are not carried over on this
                // path.
                var temporaryAccessControl = TemporaryAccessControlFactory.CreateTemporaryAccessControl(
                    temporaryAccessControlDTO.EmployeeId
                    , temporaryAccessControlDTO.BranchId
                    , temporaryAccessControlDTO.DesignationId
                    , duration, timeDuration
                    , temporaryAccessControlDTO.Reason);

                // A new entry always starts as Saved, whatever RecordStatus the DTO carries.
                temporaryAccessControl.RecordStatus = (byte)RecordStatusEnum.Saved;
                _temporaryAccessControlRepository.Add(temporaryAccessControl, serviceHeader);
                // The save runs before the projection, so the returned DTO is built from the
                // entity as it stands after the save.
                dbContextScope.SaveChanges(serviceHeader);

                return temporaryAccessControl.ProjectedAs<TemporaryAccessControlDTO>();
            }
        }

        /// <summary>
        /// Updates the temporary access control.
        /// </summary>
        /// <param name="temporaryAccessControlDTO">The temporary access control dto.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public bool UpdateTemporaryAccessControl(TemporaryAccessControlDTO temporaryAccessControlDTO, ServiceHeader serviceHeader)
        {
            // A null DTO or an empty Id returns false without opening a scope.
            if ((temporaryAccessControlDTO == null) || (temporaryAccessControlDTO.Id == Guid.Empty))
                return false;

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                // Loads the stored entity by Id. If none is found, control falls through to return
                // false and nothing is saved.
                var result = this._temporaryAccessControlRepository.Get(temporaryAccessControlDTO.Id, serviceHeader);
                if (result != null)
                {
                    Duration duration = new Duration(temporaryAccessControlDTO.DurationStartDate,
                                                 temporaryAccessControlDTO.DurationEndDate);

                    TimeDuration timeDuration = new TimeDuration(temporaryAccessControlDTO.TimeDurationStartTime,
                                                                 temporaryAccessControlDTO.TimeDurationEndTime);

                    // The loaded entity is not edited field by field. A fresh entity is built from
                    // the DTO, and both entities are passed to Merge. EmployeeId is also taken
                    // from the DTO, and unlike the add path no duplicate-employee check runs here.
                    TemporaryAccessControl newTemporaryAccessControl = TemporaryAccessControlFactory.CreateTemporaryAccessControl(
                        temporaryAccessControlDTO.EmployeeId
                        , temporaryAccessControlDTO.BranchId
                        , temporaryAccessControlDTO.DesignationId
                        , duration
                        , timeDuration
                        , temporaryAccessControlDTO.Reason);

                    // Unlike the add path, the record status and remarks are copied from the DTO.
                    newTemporaryAccessControl.RecordStatus = (byte)temporaryAccessControlDTO.RecordStatus;
                    newTemporaryAccessControl.Remarks = temporaryAccessControlDTO.Remarks;
                    // The lock state is set explicitly in both directions, so the new entity
                    // carries the DTO's IsLocked value into the merge either way.
                    if (temporaryAccessControlDTO.IsLocked)
                        newTemporaryAccessControl.Lock();
                    else
                        newTemporaryAccessControl.UnLock();

                    _temporaryAccessControlRepository.Merge(result, newTemporaryAccessControl, serviceHeader);

                    // Any count of zero or more gives true, so a save that writes no rows still
                    // reports success.
                    return dbContextScope.SaveChanges(serviceHeader) >= 0;
                }

                return false;
            }
        }

        /// <summary>
        /// Finds the temporary access control.
        /// </summary>
        /// <param name="temporaryAccessControlId">The temporary access control identifier.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public TemporaryAccessControlDTO FindTemporaryAccessControl(Guid temporaryAccessControlId, ServiceHeader serviceHeader)
        {
            // Guid.Empty returns null without touching the database.
            if (temporaryAccessControlId != Guid.Empty)
            {
                using (this._dbContextScopeFactory.CreateReadOnly())
                {
                    // Reads through the queryable DTO type and then projects that result into the
                    // outward TemporaryAccessControlDTO.
                    var result = _temporaryAccessControlRepository.Get<TemporaryAccessControlQueryableDTO>(temporaryAccessControlId, serviceHeader);
                    return (result != null ? result.ProjectedAs<TemporaryAccessControlDTO>() : null);
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the temporary access control by employee identifier.
        /// </summary>
        /// <param name="employeeId">The employee identifier.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public TemporaryAccessControlDTO FindTemporaryAccessControlByEmployeeId(Guid employeeId, ServiceHeader serviceHeader)
        {
            // Same guard as above: an empty employee Id returns null without opening a scope.
            if (employeeId != Guid.Empty)
            {
                using (this._dbContextScopeFactory.CreateReadOnly())
                {
                    var spec = TemporaryAccessControlSpecifications.TemporaryAccessControlWithEmployeeId(employeeId);
                    var lstTemporaryAccessControl = _temporaryAccessControlRepository.AllMatching(spec, serviceHeader);

                    // An entry is returned only when exactly one matches; zero matches, or two or
                    // more, give null. Example: two stored entries for the same employee give
                    // Count() == 2, so the result is null.
                    if (lstTemporaryAccessControl != null && lstTemporaryAccessControl.Any() && lstTemporaryAccessControl.Count() == 1)
                    {
                        var result = lstTemporaryAccessControl.SingleOrDefault();
                        if (result != null)
                            return result.ProjectedAs<TemporaryAccessControlDTO>();
                        else
                            return null;
                    }
                    else
                        return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the active temporary access control by employee identifier.
        /// </summary>
        /// <param name="employeeId">The employee identifier.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public TemporaryAccessControlDTO FindActiveTemporaryAccessControlByEmployeeId(Guid employeeId, ServiceHeader serviceHeader)
        {
            // This method has no empty-Id guard, so employeeId goes to the active specification
            // exactly as given, including Guid.Empty.
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var spec = TemporaryAccessControlSpecifications.ActiveTemporaryAccessControlWithEmployeeId(employeeId);
                var lstTemporaryAccessControl = _temporaryAccessControlRepository.AllMatching(spec, serviceHeader);

                // Same exactly-one rule as the plain lookup. The role and suppressed-permission
                // lookups below build on it, so when more than one active entry matches they also
                // return null.
                if (lstTemporaryAccessControl != null && lstTemporaryAccessControl.Any() && lstTemporaryAccessControl.Count() == 1)
                {
                    var result = lstTemporaryAccessControl.SingleOrDefault();
                    if (result != null)
                        return result.ProjectedAs<TemporaryAccessControlDTO>();
                    else
                        return null;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Finds the temporary access control.
        /// </summary>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public PageCollectionInfo<TemporaryAccessControlDTO> FindTemporaryAccessControls(int pageIndex, int pageSize,
                                                              ServiceHeader serviceHeader)
        {
            // Uses the default specification, with rows ordered by SequentialId and the boolean
            // flag passed along with that ordering to the repository.
            using (var uow = this._dbContextScopeFactory.CreateReadOnly())
            {
                var spec = TemporaryAccessControlSpecifications.DefaultSpec();
                var orderBy = new List<string> { "SequentialId" };
                // The page index and size go to the repository unchanged; this method does not
                // validate them.
                var result = _temporaryAccessControlRepository.AllMatchingPaged(spec, pageIndex, pageSize, orderBy, true, serviceHeader);
                if (result != null)
                {
                    // Only the current page is projected. The repository's total ItemsCount is
                    // copied so a caller can work out the page count: for example, 45 items at
                    // page size 10 give five pages.
                    var resultCollection = result.PageCollection.ProjectedAsCollection<TemporaryAccessControlDTO>();
                    int itemsCount = result.ItemsCount;
                    var resultPageCollectionInfo = new PageCollectionInfo<TemporaryAccessControlDTO> { PageCollection = resultCollection, ItemsCount = itemsCount };
                    return resultPageCollectionInfo;
                }

                // A null repository result gives null, not an empty page.
                return null;
            }
        }

        /// <summary>
        /// Finds the temporary access controls.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="employeeFilter">The employee filter.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public PageCollectionInfo<TemporaryAccessControlDTO> FindTemporaryAccessControls(string text, int employeeFilter,
            int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var uow = this._dbContextScopeFactory.CreateReadOnly())
            {
                // The search mode is read from the service broker settings on every call, using
                // the given serviceHeader. The text and employeeFilter go to the specification
                // unchanged.
                var spec = TemporaryAccessControlSpecifications.TemporaryAccessControlFullText(text, employeeFilter, _serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).SqlTextSearchMode);
                var orderBy = new List<string> { "SequentialId" };
                var result = _temporaryAccessControlRepository.AllMatchingPaged(spec, pageIndex, pageSize, orderBy, true, serviceHeader);
                if (result != null)
                {
                    var resultCollection = result.PageCollection.ProjectedAsCollection<TemporaryAccessControlDTO>();
                    int itemsCount = result.ItemsCount;
                    var resultPageCollectionInfo = new PageCollectionInfo<TemporaryAccessControlDTO> { PageCollection = resultCollection, ItemsCount = itemsCount };
                    return resultPageCollectionInfo;
                }

                return null;
            }
        }

        /// <summary>
        /// Finds the temporary access control roles.
        /// </summary>
        /// <param name="temporaryAccessControlId">The temporary access control identifier.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public List<TemporaryAccessControlRoleDTO> FindTemporaryAccessControlRoles(Guid temporaryAccessControlId, ServiceHeader serviceHeader)
        {
            // Lists the role rows for one entry Id in a read-only scope.
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var spec = TemporaryAccessControlRoleSpecifications.TemporaryAccessControlRoleWithTemporaryAccessControlId(temporaryAccessControlId);
                var lstTemporaryAccessControlRole = _temporaryAccessControlRoleRepository.AllMatching(spec, serviceHeader);
                // An empty match returns null, not an empty list; the callers in this class check
                // for null before using the result.
                if (lstTemporaryAccessControlRole != null && lstTemporaryAccessControlRole.Any())
                    return lstTemporaryAccessControlRole.ProjectedAsCollection<TemporaryAccessControlRoleDTO>();
                else
                    return null;
            }
        }

        /// <summary>
        /// Finds the active temporary access control roles by employee identifier.
        /// </summary>
        /// <param name="employeeId">The employee identifier.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public List<TemporaryAccessControlRoleDTO> FindActiveTemporaryAccessControlRolesByEmployeeId(Guid employeeId, ServiceHeader serviceHeader)
        {
            // Stays null when the employee has no single active entry.
            List<TemporaryAccessControlRoleDTO> lstTemporaryAccessControlRole = null;
            // Two steps: resolve the employee's one active entry, then fetch its roles by that
            // entry's Id. Null from either step gives null overall.
            var temporaryAccessControlDTO = this.FindActiveTemporaryAccessControlByEmployeeId(employeeId, serviceHeader);
            if (temporaryAccessControlDTO != null)
            {
                lstTemporaryAccessControlRole = this.FindTemporaryAccessControlRoles(temporaryAccessControlDTO.Id, serviceHeader);
            }

            return lstTemporaryAccessControlRole;
        }

        /// <summary>
        /// Updates the temporary access control roles.
        /// </summary>
        /// <param name="temporaryAccessControlId">The temporary access control identifier.</param>
        /// <param name="temporaryAccessControlRoles">The temporary access control roles.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public bool UpdateTemporaryAccessControlRoles(Guid temporaryAccessControlId, List<TemporaryAccessControlRoleDTO> temporaryAccessControlRoles, ServiceHeader serviceHeader)
        {
            // The write scope is opened first. The role lookup below opens its own read-only scope
            // inside it.
            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                // Stored roles come back as DTOs, so the removal loop must reload each entity by
                // Id before removing it.
                var result = this.FindTemporaryAccessControlRoles(temporaryAccessControlId, serviceHeader);
                if (result != null && result.Any())
                {
                    var queryA = from pd in (result ?? new List<TemporaryAccessControlRoleDTO>()) select pd;
                    // A null incoming list is treated as empty. When roles are stored, this leaves
                    // every stored role in the removal set, so all of them are removed.
                    var queryB = from pd in (temporaryAccessControlRoles ?? new List<TemporaryAccessControlRoleDTO>()) select pd;

                    // Compares the two sets using the DTO comparer. C is the stored roles that
                    // also appear in the incoming list, D is the incoming roles outside C (these
                    // are added), and X is the stored roles outside C (these are removed).
                    // Example: stored {A,B} and incoming {B,C} give C {B}, D {C} and X {A}, so B
                    // is left untouched.
                    var queryC = queryA.Intersect(queryB, new TemporaryAccessControlRoleDTOEqualityComparer());
                    // Except yields distinct elements, so on this branch an incoming role listed
                    // twice is added once. These queries are lazy and are evaluated only when the
                    // loops below enumerate them.
                    var queryD = queryB.Except(queryC, new TemporaryAccessControlRoleDTOEqualityComparer());
                    var queryX = queryA.Except(queryC, new TemporaryAccessControlRoleDTOEqualityComparer());

                    foreach (var temporaryAccessControlRole in queryD)
                    {
                        // Each new role row takes the entry Id passed to this method plus the
                        // DTO's role id and name; the DTO's own Id is not used.
                        var temporaryAccessControlRoleAdd = TemporaryAccessControlRoleFactory.CreateTemporaryAccessControlRole(temporaryAccessControlId,
                                                                     temporaryAccessControlRole.RoleId,
                                                                     temporaryAccessControlRole.RoleName);
                        _temporaryAccessControlRoleRepository.Add(temporaryAccessControlRoleAdd, serviceHeader);
                    }

                    foreach (var temporaryAccessControlRole in queryX)
                    {
                        // Remove needs an entity, so each stored DTO is reloaded by its Id. A row
                        // that can no longer be found is skipped.
                        var temporaryAccessControlRoleRemove = _temporaryAccessControlRoleRepository.Get(temporaryAccessControlRole.Id, serviceHeader);
                        if (temporaryAccessControlRoleRemove != null)
                            _temporaryAccessControlRoleRepository.Remove(temporaryAccessControlRoleRemove, serviceHeader);
                    }
                }
                else
                {
                    // When no roles are stored, every incoming role is added as given, without the
                    // distinct step of the other branch; a null list adds nothing.
                    foreach (var temporaryAccessControlRole in temporaryAccessControlRoles ?? new List<TemporaryAccessControlRoleDTO>())
                    {
                        var temporaryAccessControlRoleAdd = TemporaryAccessControlRoleFactory.CreateTemporaryAccessControlRole(temporaryAccessControlId,
                                                                     temporaryAccessControlRole.RoleId,
                                                                     temporaryAccessControlRole.RoleName);
                        _temporaryAccessControlRoleRepository.Add(temporaryAccessControlRoleAdd, serviceHeader);
                    }
                }

                // One SaveChanges commits all the adds and removes together, and the same
                // zero-or-more rule decides the boolean result.
                return dbContextScope.SaveChanges(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Finds the temporary access control suppressed permissions.
        /// </summary>
        /// <param name="temporaryAccessControlId">The temporary access control identifier.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public List<TemporaryAccessControlSuppressedPermissionDTO> FindTemporaryAccessControlSuppressedPermissions(Guid temporaryAccessControlId, ServiceHeader serviceHeader)
        {
            // Mirrors the role lookup: suppressed permission rows for one entry Id, read in a
            // read-only scope.
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var spec = TemporaryAccessControlSuppressedPermissionSpecifications.TemporaryAccessControlSuppressedPermissionWithTemporaryAccessControlId(temporaryAccessControlId);
                var lstTemporaryAccessControlSuppressedPermission = _temporaryAccessControlSuppressedPermissionRepository.AllMatching(spec, serviceHeader);
                // An empty match returns null, not an empty list.
                if (lstTemporaryAccessControlSuppressedPermission != null && lstTemporaryAccessControlSuppressedPermission.Any())
                    return lstTemporaryAccessControlSuppressedPermission.ProjectedAsCollection<TemporaryAccessControlSuppressedPermissionDTO>();
                else
                    return null;
            }
        }

        /// <summary>
        /// Finds the active temporary access control suppressed permissions by employee identifier.
        /// </summary>
        /// <param name="employeeId">The employee identifier.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public List<TemporaryAccessControlSuppressedPermissionDTO> FindActiveTemporaryAccessControlSuppressedPermissionsByEmployeeId(Guid employeeId, ServiceHeader serviceHeader)
        {
            // Stays null when the employee has no single active entry.
            List<TemporaryAccessControlSuppressedPermissionDTO> lstTemporaryAccessControlSuppressedPermission = null;
            // Resolves the employee's single active entry first; its Id then drives the
            // suppressed-permission query.
            var temporaryAccessControlDTO = this.FindActiveTemporaryAccessControlByEmployeeId(employeeId, serviceHeader);
            if (temporaryAccessControlDTO != null)
            {
                lstTemporaryAccessControlSuppressedPermission = this.FindTemporaryAccessControlSuppressedPermissions(temporaryAccessControlDTO.Id, serviceHeader);
            }

            return lstTemporaryAccessControlSuppressedPermission;
        }

        /// <summary>
        /// Updates the temporary access control suppressed permissions.
        /// </summary>
        /// <param name="temporaryAccessControlId">The temporary access control identifier.</param>
        /// <param name="temporaryAccessControlSuppressedPermissions">The temporary access control suppressed permissions.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public bool UpdateTemporaryAccessControlSuppressedPermissions(Guid temporaryAccessControlId, List<TemporaryAccessControlSuppressedPermissionDTO> temporaryAccessControlSuppressedPermissions, ServiceHeader serviceHeader)
        {
            // Reconciles stored suppressed permissions with the incoming list in one write scope.
            // The lookup below opens its own read-only scope inside it.
            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                var result = this.FindTemporaryAccessControlSuppressedPermissions(temporaryAccessControlId, serviceHeader);
                // As with the roles, a null incoming list on this branch leaves every stored
                // permission in the removal set.
                if (result != null && result.Any())
                {
                    var queryA = from pd in (result ?? new List<TemporaryAccessControlSuppressedPermissionDTO>()) select pd;
                    var queryB = from pd in (temporaryAccessControlSuppressedPermissions ?? new List<TemporaryAccessControlSuppressedPermissionDTO>()) select pd;

                    // Same set logic as the roles, using the suppressed-permission DTO comparer.
                    // Example: stored {P1,P2} and incoming {P2} give an empty add set and a
                    // removal set of {P1}.
                    var queryC = queryA.Intersect(queryB, new TemporaryAccessControlSuppressedPermissionDTOEqualityComparer());
                    var queryD = queryB.Except(queryC, new TemporaryAccessControlSuppressedPermissionDTOEqualityComparer());
                    var queryX = queryA.Except(queryC, new TemporaryAccessControlSuppressedPermissionDTOEqualityComparer());

                    foreach (var temporaryAccessControlSuppressedPermission in queryD)
                    {
                        // New rows carry only the entry Id passed to this method and the DTO's
                        // SystemPermissionType.
                        var temporaryAccessControlSuppressedPermissionAdd = TemporaryAccessControlSuppressedPermissionFactory.CreateTemporaryAccessControlSuppressedPermission(temporaryAccessControlId,
                                                                     temporaryAccessControlSuppressedPermission.SystemPermissionType);
                        _temporaryAccessControlSuppressedPermissionRepository.Add(temporaryAccessControlSuppressedPermissionAdd, serviceHeader);
                    }

                    foreach (var temporaryAccessControlSuppressedPermission in queryX)
                    {
                        // Each permission to remove is reloaded by its DTO Id, and missing rows
                        // are skipped.
                        var temporaryAccessControlSuppressedPermissionRemove = _temporaryAccessControlSuppressedPermissionRepository.Get(temporaryAccessControlSuppressedPermission.Id, serviceHeader);
                        if (temporaryAccessControlSuppressedPermissionRemove != null)
                            _temporaryAccessControlSuppressedPermissionRepository.Remove(temporaryAccessControlSuppressedPermissionRemove, serviceHeader);
                    }
                }
                else
                {
                    // With nothing stored, every incoming permission is added as given, duplicates
                    // included; a null list adds nothing.
                    foreach (var temporaryAccessControlSuppressedPermission in temporaryAccessControlSuppressedPermissions ?? new List<TemporaryAccessControlSuppressedPermissionDTO>())
                    {
                        var temporaryAccessControlSuppressedPermissionAdd = TemporaryAccessControlSuppressedPermissionFactory.CreateTemporaryAccessControlSuppressedPermission(temporaryAccessControlId,
                                                                     temporaryAccessControlSuppressedPermission.SystemPermissionType);
                        _temporaryAccessControlSuppressedPermissionRepository.Add(temporaryAccessControlSuppressedPermissionAdd, serviceHeader);
                    }
                }

                // All queued adds and removes are committed by this single save, and any
                // non-negative count returns true.
                return dbContextScope.SaveChanges(serviceHeader) >= 0;
            }
        }

        #endregion ITemporaryAccessControlAppService Members
    }
}
