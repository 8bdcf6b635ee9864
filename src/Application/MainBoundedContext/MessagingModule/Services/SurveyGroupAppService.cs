/*
 * Creates, updates and reads survey groups and the target rows linked to them, and turns a group's
 * targets into a paged list of customers. Write paths open a scope from the factory, change
 * entities through the repositories and save once; read paths open read-only scopes and project
 * entities to DTOs. The combined overloads save the group first and then hand its Id to
 * UpdateSurveyGroupTargetsAsync, which saves target changes in a second scope, so the two writes
 * are separate commits. Customer searches load the group and its targets, then branch on the
 * group's Target kind to gather ids for a paged customer query. Synchronous and asynchronous
 * versions mirror each other, and several lookups return null instead of an empty result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Profile;
using System.Web.Security;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Application.MainBoundedContext.DTO.MessagingModule;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.Services;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeAgg;
using Domain.MainBoundedContext.MessagingModule.Aggregates.SurveyGroupAgg;
using Domain.MainBoundedContext.MessagingModule.Aggregates.SurveyGroupTargetAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.Seedwork;
using Valrezo.EntityFramework.Interfaces;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.MessagingModule.Services
{
    /// <summary>
    /// Holds no state beyond the injected collaborators, which are assigned once in the constructor
    /// and never reassigned, so one instance can serve many calls.
    /// </summary>
    public class SurveyGroupAppService : ISurveyGroupAppService
    {
        /// <summary>
        /// Every public method opens its own scope from this factory. Write methods use Create and
        /// commit with SaveChangesAsync; lookups use CreateReadOnly and never save.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<SurveyGroup> _surveyGroupRepository;
        private readonly IRepository<SurveyGroupTarget> _surveyGroupTargetRepository;
        private readonly IRepository<Customer> _customerRepository;
        private readonly IRepository<Employee> _employeeRepository;
        /// <summary>
        /// Used only to read SqlTextSearchMode from the service broker settings, which is passed
        /// into every customer specification built in the search methods.
        /// </summary>
        private readonly IServiceBrokerConfigOptions _serviceBrokerConfigOptions;
        private readonly ISqlCommandAppService _sqlCommandAppService;

        #region Constructors

        /// <summary>
        /// Each dependency is checked before any is stored, so a null argument throws
        /// ArgumentNullException naming that parameter and no partly assigned service is ever
        /// returned.
        /// </summary>
        public SurveyGroupAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<SurveyGroup> surveyGroupRepository, IRepository<SurveyGroupTarget> surveyGroupTargetRepository, IRepository<Customer> customerRepository, IRepository<Employee> employeeRepository, IServiceBrokerConfigOptions serviceBrokerConfigOptions, ISqlCommandAppService sqlCommandAppService)
        {
            if (dbContextScopeFactory == null)
            {
                throw new ArgumentNullException("dbContextScopeFactory");
            }
            if (surveyGroupRepository == null)
            {
                throw new ArgumentNullException("surveyGroupRepository");
            }
            if (surveyGroupTargetRepository == null)
            {
                throw new ArgumentNullException("surveyGroupTargetRepository");
            }

            if (customerRepository == null)
            {
                throw new ArgumentNullException("customerRepository");
            }
            if (employeeRepository == null)
            {
                throw new ArgumentNullException("employeeRepository");
            }

            if (serviceBrokerConfigOptions == null)
            {
                throw new ArgumentNullException("serviceBrokerConfigOptions");
            }

            if (sqlCommandAppService == null)
            {
                throw new ArgumentNullException("sqlCommandAppService");
            }

            _dbContextScopeFactory = dbContextScopeFactory;
            _surveyGroupRepository = surveyGroupRepository;
            _surveyGroupTargetRepository = surveyGroupTargetRepository;
            _customerRepository = customerRepository;
            _employeeRepository = employeeRepository;
            _serviceBrokerConfigOptions = serviceBrokerConfigOptions;
            _sqlCommandAppService = sqlCommandAppService;
        }
        #endregion Constructors

        #region Implementation of ISurveyGroupAppService
        /// <summary>
        /// Returns null without opening a scope when the DTO is null. Otherwise a new group is
        /// built from Description, Target and MembershipStatus only, so an Id already present on
        /// the DTO is not used.
        /// </summary>
        public async Task<SurveyGroupDTO> AddNewSurveyGroupAsync(SurveyGroupDTO surveyGroupDTO, ServiceHeader serviceHeader)
        {
            if (surveyGroupDTO != null) {
                using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create()) {
                    var surveyGroup = SurveyGroupFactory.CreateSurveyGroup(surveyGroupDTO.Description, surveyGroupDTO.Target, surveyGroupDTO.MembershipStatus);

                    _surveyGroupRepository.Add(surveyGroup, serviceHeader);
                    // The projection is taken after the save, and the Id on the returned DTO is
                    // the value the target overload below passes on as the parent group id.
                    await dbContextScope.SaveChangesAsync(serviceHeader);
                    return surveyGroup.ProjectedAs<SurveyGroupDTO>();
                }
            }
            return null;
        }

        /// <summary>
        /// The group is saved in its own scope before any target is written, so a failure while
        /// adding targets leaves the new group stored. The result is true whenever the group was
        /// created, whatever the target step returns. A null or empty target list skips the target
        /// step, and no second scope is opened.
        /// </summary>
        public async Task<bool> AddNewSurveyGroupAsync(SurveyGroupDTO surveyGroupDTO, List<SurveyGroupTargetDTO> surveyGroupTargets, bool honorDeletes, ServiceHeader serviceHeader)
        {
            var surveyGroup = await AddNewSurveyGroupAsync(surveyGroupDTO, serviceHeader);
            if (surveyGroup != null)
            {
                // it's possible that user deleted all targets.
                if (surveyGroupTargets != null && surveyGroupTargets.Any())
                {
                    // Because the group was just created, the lookup inside normally finds no
                    // stored targets, so every submitted item takes the insert-only branch and
                    // honorDeletes has nothing to remove.
                    await UpdateSurveyGroupTargetsAsync(surveyGroup.Id, surveyGroupTargets, honorDeletes, serviceHeader);
                }
            }
            return surveyGroup != null;
        }

        /// <summary>
        /// Returns false for a null DTO, an empty Id or an unknown group. A found group returns true,
        /// also when the submitted values change no row.
        /// </summary>
        public async Task<bool> UpdateSurveyGroupAsync(SurveyGroupDTO surveyGroupDTO, ServiceHeader serviceHeader)
        {
            if (surveyGroupDTO == null || surveyGroupDTO.Id == Guid.Empty)
            {
                return false;
            }

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                var surveyGroup = await _surveyGroupRepository.GetAsync(surveyGroupDTO.Id, serviceHeader);
                if (surveyGroup != null)
                {
                    // This entity only carries the submitted Description, Target and
                    // MembershipStatus into Merge together with the loaded group. It is never
                    // added to the repository itself.
                    var surveyGroupForUpdate = SurveyGroupFactory.CreateSurveyGroup(surveyGroupDTO.Description, surveyGroupDTO.Target, surveyGroupDTO.MembershipStatus);

                    _surveyGroupRepository.Merge(surveyGroup, surveyGroupForUpdate, serviceHeader);

                    return await dbContextScope.SaveChangesAsync(serviceHeader) >= 0;
                }
                return false;
            }
        }

        /// <summary>
        /// Targets are only touched when the group update finds the group.
        /// </summary>
        public async Task<bool> UpdateSurveyGroupAsync(SurveyGroupDTO surveyGroupDTO, List<SurveyGroupTargetDTO> surveyGroupTargets, bool honorDeletes, ServiceHeader serviceHeader)
        {
            // UpdateSurveyGroupAsync is true for a found group, also when its values are
            // unchanged, so target changes are applied on their own too.
            var result = await UpdateSurveyGroupAsync(surveyGroupDTO, serviceHeader);
            if (result)
            {
                // it's possible that user deleted all targets.
                if (surveyGroupTargets != null)
                {
                    // Unlike the add overload, an empty list is passed on here. With honorDeletes
                    // true, every stored target is then removed. A null list leaves the stored
                    // targets untouched.
                    await UpdateSurveyGroupTargetsAsync(surveyGroupDTO.Id, surveyGroupTargets, honorDeletes, serviceHeader);
                }
            }
            return result;
        }

        /// <summary>
        /// Compares the submitted targets with the stored ones. It adds the new targets and, when
        /// honorDeletes is set, removes the ones that are gone, then commits both in one
        /// SaveChangesAsync. A group with no stored targets and a null submission saves nothing and
        /// still returns true.
        /// </summary>
        public async Task<bool> UpdateSurveyGroupTargetsAsync(Guid surveyGroupId, List<SurveyGroupTargetDTO> surveyGroupTargets, bool honorDeletes, ServiceHeader serviceHeader)
        {
            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                // The lookup returns null, not an empty list, when no rows are stored, which is
                // why null and Any are both tested before the diff branch.
                var existingGroupTargets = await FindSurveyGroupTargetsAsync(surveyGroupId, serviceHeader);
                if (existingGroupTargets != null && existingGroupTargets.Any())
                {
                    var existing = (existingGroupTargets ?? new List<SurveyGroupTargetDTO>()).Select(c => c);
                    var submitted = (surveyGroupTargets ?? new List<SurveyGroupTargetDTO>()).Select(c => c);
                    // Matching uses SurveyGroupTargetDTOEqualityComparer. Example: stored {A, B}
                    // and submitted {B, C} give intersection {B}, inserted {C} and deleted {A},
                    // and B is left as it is. Intersect and Except return distinct elements, so an
                    // item submitted twice is inserted only once.
                    var intersection = existing.Intersect(submitted, new SurveyGroupTargetDTOEqualityComparer());
                    var inserted = submitted.Except(intersection, new SurveyGroupTargetDTOEqualityComparer());
                    var deleted = existing.Except(intersection, new SurveyGroupTargetDTOEqualityComparer());

                    foreach (var i in inserted)
                    {
                        // A new row gets only the group id and TargetIdentifier. Other fields of
                        // the submitted DTO, including any Id, are not used.
                        SurveyGroupTarget surveyGroupTarget = SurveyGroupTargetFactory.CreateSurveyGroupTarget(surveyGroupId, i.TargetIdentifier);
                        _surveyGroupTargetRepository.Add(surveyGroupTarget, serviceHeader);
                    }
                    // With honorDeletes false, stored targets missing from the submission are
                    // kept, so the call can only add rows.
                    if (honorDeletes)
                    {
                        foreach (var d in deleted)
                        {
                            // Each removal reloads the entity by the stored DTO's Id. An id that
                            // no longer resolves is skipped, so the call does not fail.
                            var complaintTarget = await _surveyGroupTargetRepository.GetAsync(d.Id, serviceHeader);
                            if (complaintTarget != null)
                            {
                                _surveyGroupTargetRepository.Remove(complaintTarget, serviceHeader);
                            }
                        }
                    }
                }
                else
                {
                    //This is ok because existingTargets is EMPTY or contains NO ITEMS
                    foreach (var i in surveyGroupTargets ?? new List<SurveyGroupTargetDTO>())
                    {
                        // This branch loops over the raw submitted list with no de-duplication, so
                        // each duplicate becomes its own row. No stored targets exist here for
                        // honorDeletes to act on.
                        SurveyGroupTarget surveyGroupTarget = SurveyGroupTargetFactory.CreateSurveyGroupTarget(surveyGroupId, i.TargetIdentifier);
                        _surveyGroupTargetRepository.Add(surveyGroupTarget, serviceHeader);
                    }
                }
                // Additions and removals from either branch are committed together here. The
                // comparison with zero makes any completed save count as success.
                return await dbContextScope.SaveChangesAsync(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Returns null, not an empty list, when the repository yields nothing, so callers must
        /// check for null before enumerating.
        /// </summary>
        public async Task<List<SurveyGroupDTO>> FindSurveyGroupsAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var surveyGroups = await _surveyGroupRepository.GetAllAsync(serviceHeader);
                if (surveyGroups != null)
                {
                    if (surveyGroups.Any())
                    {
                        return surveyGroups.ProjectedAsCollection<SurveyGroupDTO>();
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Pages every group matched by DefaultSpec, ordered by SequentialId. ItemsCount is copied
        /// from the repository result so callers can work out the number of pages. The method
        /// returns null only when the repository returns null.
        /// </summary>
        public async Task<PageCollectionInfo<SurveyGroupDTO>> FindSurveyGroupsAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = SurveyGroupSpecifications.DefaultSpec();

                List<string> orderByProperties = new List<string>()
                    {
                        "SequentialId"
                    };

                var result = await _surveyGroupRepository.AllMatchingPagedAsync(spec, pageIndex, pageSize, orderByProperties, true, serviceHeader);
                if (result != null)
                {
                    var projectedResult = result.PageCollection.ProjectedAsCollection<SurveyGroupDTO>();
                    var rowCount = result.ItemsCount;

                    return new PageCollectionInfo<SurveyGroupDTO>
                        {
                            PageCollection = projectedResult,
                            ItemsCount = rowCount
                        };
                }
                return null;
            }
        }

        /// <summary>
        /// Same paging, ordering and projection as the overload above. Only the filter differs: the
        /// FullText specification built from the supplied text.
        /// </summary>
        public async Task<PageCollectionInfo<SurveyGroupDTO>> FindSurveyGroupsAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = SurveyGroupSpecifications.FullText(text);

                List<string> orderByProperties = new List<string>()
                    {
                        "SequentialId"
                    };

                var result = await _surveyGroupRepository.AllMatchingPagedAsync(spec, pageIndex, pageSize, orderByProperties, true, serviceHeader);
                if (result != null)
                {
                    var projectedResult = result.PageCollection.ProjectedAsCollection<SurveyGroupDTO>();
                    var rowCount = result.ItemsCount;

                    return new PageCollectionInfo<SurveyGroupDTO>
                    {
                        PageCollection = projectedResult,
                        ItemsCount = rowCount
                    };
                }
                return null;
            }
        }

        public async Task<SurveyGroupDTO> FindSurveyGroupAsync(Guid surveyGroupId, ServiceHeader serviceHeader)
        {
            // An empty id returns null without opening a scope, and an id with no stored group
            // also returns null, so callers cannot tell the two cases apart.
            if (surveyGroupId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var complaint = await _surveyGroupRepository.GetAsync(surveyGroupId, serviceHeader);
                    if (complaint != null)
                    {
                        return complaint.ProjectedAs<SurveyGroupDTO>();
                    }
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Blocking twin of FindSurveyGroupAsync with the same empty-id and not-found rules. It is
        /// the lookup used by FindCustomersBySurveyGroupId.
        /// </summary>
        public SurveyGroupDTO FindSurveyGroup(Guid surveyGroupId, ServiceHeader serviceHeader)
        {
            if (surveyGroupId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var surveyGroup = _surveyGroupRepository.Get(surveyGroupId, serviceHeader);
                    if (surveyGroup != null)
                    {
                        return surveyGroup.ProjectedAs<SurveyGroupDTO>();
                    }
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null in these cases: the group is missing; it has no targets; its Target value
        /// matches none of the three cases; or an Employer or Individual group has no target that
        /// parses as a Guid. The group and its targets are each loaded in their own read-only scope
        /// before the scope for the customer query is opened.
        /// </summary>
        public async Task<PageCollectionInfo<CustomerDTO>> FindCustomersBySurveyGroupIdAsync(Guid surveyGroupId, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            PageCollectionInfo<CustomerDTO> fullResult = null;
            var svg = await FindSurveyGroupAsync(surveyGroupId, serviceHeader);

            if (svg != null)
            {
                // TargetIdentifier means something different in each branch below: a role name for
                // UserGroup, and a Guid string for Employer and Individual.
                var targets = await FindSurveyGroupTargetsAsync(surveyGroupId, serviceHeader);

                if (targets != null && targets.Any())
                {
                    using (_dbContextScopeFactory.CreateReadOnly())
                    {
                        List<string> orderByProperties = new List<string> {"SequentialId"};

                        // svg.Target is cast to MessageTarget. Any value other than the three
                        // handled cases falls through the switch and leaves fullResult null.
                        switch ((MessageTarget)svg.Target)
                        {
                            case MessageTarget.UserGroup:
                                // Customer ids are gathered through a chain: role, then the user
                                // names in it, then each user's profile EmployeeId, then that
                                // employee's CustomerId.
                                var userIds = new List<Guid>();

                                //in this implementation administrator user groups will be excluded and will not be allowed to participate in survey groups
                                foreach (var target in targets)
                                {
                                    var usernames = Roles.GetUsersInRole(target.TargetIdentifier);
    
                                    foreach (var username in usernames)
                                    {
                                        // The profile value is converted with ToString and then
                                        // Guid.Parse. A user whose "EmployeeId" is not a Guid
                                        // string makes Guid.Parse throw, and the whole lookup
                                        // fails rather than skipping that user.
                                        // The profile store is read under an application name built
                                        // from the caller's domain, so a domain name "abc" gives
                                        // "/abc". ProfileManager.ApplicationName is static, shared
                                        // by the whole process, so it is set and the profile read
                                        // under one lock on the shared provider, and a concurrent
                                        // call for another domain cannot change it in between.
                                        object employeeId;
                                        lock (ProfileManager.Provider)
                                        {
                                            ProfileManager.ApplicationName = string.Format("/{0}", serviceHeader.ApplicationDomainName);
                                            employeeId = ProfileBase.Create(username)["EmployeeId"];
                                        }
    
                                        // This lookup is awaited outside the lock because C# does
                                        // not allow await inside a lock block. An id that finds no
                                        // employee is skipped. A user who belongs to two target
                                        // roles is added twice.
                                        var employee = await _employeeRepository.GetAsync<EmployeeSummaryDTO>(Guid.Parse(employeeId.ToString()), serviceHeader);
                                        if (employee != null)
                                        {
                                            userIds.Add(employee.CustomerId);
                                        }
                                    }
                                }
    
                                // Unlike the Employer and Individual cases, this query runs even
                                // when userIds is empty, passing an empty id array to the
                                // specification. MembershipStatus is passed as an int, and the
                                // text search mode comes from the service broker settings.
                                var individualSpec = CustomerSpecifications.CustomersWithMembershipStatusAndIds((int) svg.MembershipStatus, text, customerFilter, _serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).SqlTextSearchMode, userIds.ToArray());
                                fullResult = await _customerRepository.AllMatchingPagedAsync<CustomerDTO>(individualSpec, pageIndex, pageSize, orderByProperties, true, serviceHeader);
                                break;
                            case MessageTarget.Employer:
                                // employers are registered as customers so their ids will be guids.
                                var employerIds = new List<Guid>();
                                foreach (var tp in targets)
                                {
                                    Guid employerId;
                                    // Identifiers that are not Guid strings are skipped without
                                    // error. This differs from the user-group branch, where
                                    // Guid.Parse throws.
                                    if (Guid.TryParse(tp.TargetIdentifier, out employerId))
                                    {
                                        employerIds.Add(employerId);
                                    }
                                }
                                // When nothing parsed, no query is run and fullResult stays null.
                                if (employerIds.Any())
                                {
                                    // The parsed ids go to the employer specification rather than
                                    // the id specification used by the other two cases.
                                    var employerSpec = CustomerSpecifications.CustomersWithMembershipStatusAndEmployerIds((int) svg.MembershipStatus, text, customerFilter, _serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).SqlTextSearchMode, employerIds.ToArray());
                                    fullResult = await _customerRepository.AllMatchingPagedAsync<CustomerDTO>(employerSpec, pageIndex, pageSize, orderByProperties, true, serviceHeader);
                                }
                                break;
                            case MessageTarget.Individual:
                                //these are ids
                                var individualIds = new List<Guid>();
                                foreach (var tp in targets)
                                {
                                    Guid individualId;
                                    // Parsed ids go straight to the same id specification as the
                                    // user-group case, with no role or profile step in between.
                                    // Unparsable identifiers are dropped here too.
                                    if (Guid.TryParse(tp.TargetIdentifier, out individualId))
                                    {
                                        individualIds.Add(individualId);
                                    }
                                }

                                if (individualIds.Any())
                                {
                                    var customerSpec = CustomerSpecifications.CustomersWithMembershipStatusAndIds((int) svg.MembershipStatus, text, customerFilter, _serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).SqlTextSearchMode, individualIds.ToArray());
                                    fullResult = await _customerRepository.AllMatchingPagedAsync<CustomerDTO>(customerSpec, pageIndex, pageSize, orderByProperties, true, serviceHeader);
                                }
                                break;
                        }
                    }
                }
            }
            return fullResult;
        }

        /// <summary>
        /// Blocking counterpart of FindCustomersBySurveyGroupIdAsync, with the same branches, skip
        /// rules and null results. It loads data through FindSurveyGroup and FindSurveyGroupTargets
        /// instead of their async versions.
        /// </summary>
        public PageCollectionInfo<CustomerDTO> FindCustomersBySurveyGroupId(Guid surveyGroupId, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            PageCollectionInfo<CustomerDTO> fullResult = null;
            var svg = FindSurveyGroup(surveyGroupId, serviceHeader);
            if (svg != null)
            {
                var targets = FindSurveyGroupTargets(surveyGroupId, serviceHeader);
                if (targets != null && targets.Any())
                {
                    using (_dbContextScopeFactory.CreateReadOnly())
                    {
                        List<string> orderByProperties = new List<string>
                            {
                                "SequentialId"
                            };

                        switch ((MessageTarget)svg.Target)
                        {
                            case MessageTarget.UserGroup:
                                var userIds = new List<Guid>();

                                //in this implementation administrator user groups will be excluded and will not be allowed to participate in survey groups
                                foreach (var target in targets)
                                {
                                    var usernames = Roles.GetUsersInRole(target.TargetIdentifier);

                                    foreach (var username in usernames)
                                    {
                                        // An "EmployeeId" value that is not a Guid string makes
                                        // Guid.Parse throw here as well. The static, process-wide
                                        // profile application name is set and read under the same
                                        // lock as in the async version.
                                        object employeeId;
                                        lock (ProfileManager.Provider)
                                        {
                                            ProfileManager.ApplicationName = string.Format("/{0}", serviceHeader.ApplicationDomainName);
                                            employeeId = ProfileBase.Create(username)["EmployeeId"];
                                        }

                                        // Blocking employee lookup. A null result skips the user,
                                        // just as in the async version.
                                        var employee = _employeeRepository.Get<EmployeeSummaryDTO>(Guid.Parse(employeeId.ToString()), serviceHeader);
                                        if (employee != null)
                                        {
                                            userIds.Add(employee.CustomerId);
                                        }
                                    }
                                }

                                // As in the async version, this query runs even with an empty
                                // userIds array.
                                var individualSpec = CustomerSpecifications.CustomersWithMembershipStatusAndIds((int) svg.MembershipStatus, text, customerFilter, _serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).SqlTextSearchMode, userIds.ToArray());
                                fullResult = _customerRepository.AllMatchingPaged<CustomerDTO>(individualSpec, pageIndex, pageSize, orderByProperties, true, serviceHeader);
                                break;
                            case MessageTarget.Employer:
                                // employers are registered as customers so their ids will be guids.
                                var employerIds = new List<Guid>();
                                foreach (var tp in targets)
                                {
                                    Guid employerId;
                                    if (Guid.TryParse(tp.TargetIdentifier, out employerId))
                                    {
                                        employerIds.Add(employerId);
                                    }
                                }
                                // With no parsable employer id, no query is run and the method
                                // returns null.
                                if (employerIds.Any())
                                {
                                    var employerSpec = CustomerSpecifications.CustomersWithMembershipStatusAndEmployerIds((int) svg.MembershipStatus, text, customerFilter, _serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).SqlTextSearchMode, employerIds.ToArray());
                                    fullResult = _customerRepository.AllMatchingPaged<CustomerDTO>(employerSpec, pageIndex, pageSize, orderByProperties, true, serviceHeader);
                                }
                                break;
                            case MessageTarget.Individual:
                                //these are ids
                                var individualIds = new List<Guid>();
                                foreach (var tp in targets)
                                {
                                    Guid individualId;
                                    if (Guid.TryParse(tp.TargetIdentifier, out individualId))
                                    {
                                        individualIds.Add(individualId);
                                    }
                                }

                                // With no parsable customer id, no query is run and the method
                                // returns null.
                                if (individualIds.Any())
                                {
                                    var customerSpec = CustomerSpecifications.CustomersWithMembershipStatusAndIds((int) svg.MembershipStatus, text, customerFilter, _serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).SqlTextSearchMode, individualIds.ToArray());
                                    fullResult = _customerRepository.AllMatchingPaged<CustomerDTO>(customerSpec, pageIndex, pageSize, orderByProperties, true, serviceHeader);
                                }
                                break;
                        }
                    }
                }
            }
            return fullResult;
        }

        /// <summary>
        /// Returns null rather than an empty list when the group has no targets.
        /// UpdateSurveyGroupTargetsAsync and the customer search both rely on this when they choose
        /// a branch.
        /// </summary>
        public async Task<List<SurveyGroupTargetDTO>> FindSurveyGroupTargetsAsync(Guid surveyGroupId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly()) 
            {
                var spec = SurveyGroupTargetSpecifications.SurveyGroupTargetWithSurveyGroupId(surveyGroupId);
                var surveyGroupTargets = await _surveyGroupTargetRepository.AllMatchingAsync(spec, serviceHeader);
                if (surveyGroupTargets != null)
                {
                    if (surveyGroupTargets.Any())
                    {
                        return surveyGroupTargets.ProjectedAsCollection<SurveyGroupTargetDTO>();
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Blocking twin of FindSurveyGroupTargetsAsync with the same null-on-empty rule. It feeds
        /// FindCustomersBySurveyGroupId.
        /// </summary>
        public List<SurveyGroupTargetDTO> FindSurveyGroupTargets(Guid surveyGroupId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly()) 
            {
                var spec = SurveyGroupTargetSpecifications.SurveyGroupTargetWithSurveyGroupId(surveyGroupId);
                var surveyGroupTargets = _surveyGroupTargetRepository.AllMatching(spec, serviceHeader);
                if (surveyGroupTargets != null)
                {
                    if (surveyGroupTargets.Any())
                    {
                        return surveyGroupTargets.ProjectedAsCollection<SurveyGroupTargetDTO>();
                    }
                }
                return null;
            }
        }
        #endregion Implementation of ISurveyGroupAppService
    }
}
