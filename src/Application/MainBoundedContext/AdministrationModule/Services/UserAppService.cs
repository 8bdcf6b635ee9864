using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.Services;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Utils;
using LazyCache;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.RoleAgg;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.UserAgg;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeAgg;
using Domain.Seedwork;

namespace Application.MainBoundedContext.AdministrationModule.Services
{
    /// <summary>
    /// Defines the <see cref="UserAppService" />.
    /// </summary>
    public class UserAppService : IUserAppService
    {
        #region Fields

        /// <summary>
        /// Defines the _authorizationAppService.
        /// </summary>
        private readonly IAuthorizationAppService _authorizationAppService;

        /// <summary>
        /// Defines the _brokerService.
        /// </summary>
        private readonly IBrokerService _brokerService;

        /// <summary>
        /// Defines the _dbContextScopeFactory.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;

        /// <summary>
        /// Defines the _roleAppService.
        /// </summary>
        private readonly IRoleAppService _roleAppService;

        /// <summary>
        /// Defines the _serviceBrokerConfigOptions.
        /// </summary>
        private readonly IServiceBrokerConfigOptions _serviceBrokerConfigOptions;

        /// <summary>
        /// Defines the _systemPermissionTypeInBranchAppService.
        /// </summary>
        private readonly ISystemPermissionTypeInBranchAppService _systemPermissionTypeInBranchAppService;

        /// <summary>
        /// Defines the _systemPermissionTypeInRoleAppService.
        /// </summary>
        private readonly ISystemPermissionTypeInRoleAppService _systemPermissionTypeInRoleAppService;

        /// <summary>
        /// Defines the _temporaryAccessControlAppService.
        /// </summary>
        private readonly ITemporaryAccessControlAppService _temporaryAccessControlAppService;

        /// <summary>
        /// Defines the _userRepository.
        /// </summary>
        private readonly IRepository<User> _userRepository;

        private readonly IAppCache _appCache;

        private readonly ISqlCommandAppService _sqlCommandAppService;



        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UserAppService"/> class.
        /// </summary>
        /// <param name="dbContextScopeFactory">The dbContextScopeFactory<see cref="IDbContextScopeFactory"/>.</param>
        /// <param name="userRepository">The userRepository<see cref="IUserRepository"/>.</param>
        /// <param name="brokerService">The brokerService<see cref="IBrokerService"/>.</param>
        /// <param name="roleAppService">The roleAppService<see cref="IRoleAppService"/>.</param>
        /// <param name="systemPermissionTypeInRoleAppService">The systemPermissionTypeInRoleAppService<see cref="ISystemPermissionTypeInRoleAppService"/>.</param>
        /// <param name="systemPermissionTypeInBranchAppService">The systemPermissionTypeInBranchAppService<see cref="ISystemPermissionTypeInBranchAppService"/>.</param>
        /// <param name="temporaryAccessControlAppService">The temporaryAccessControlAppService<see cref="ITemporaryAccessControlAppService"/>.</param>
        /// <param name="serviceBrokerConfigOptions">The serviceBrokerConfigOptions<see cref="IServiceBrokerConfigOptions"/>.</param>
        /// <param name="authorizationAppService">The authorizationAppService<see cref="IAuthorizationAppService"/>.</param>
        public UserAppService
            (
                IDbContextScopeFactory dbContextScopeFactory,
                IRepository<User> userRepository,
                IBrokerService brokerService,
                IRoleAppService roleAppService,
                ISystemPermissionTypeInRoleAppService systemPermissionTypeInRoleAppService,
                ISystemPermissionTypeInBranchAppService systemPermissionTypeInBranchAppService,
                ITemporaryAccessControlAppService temporaryAccessControlAppService,
                IServiceBrokerConfigOptions serviceBrokerConfigOptions,
                IAuthorizationAppService authorizationAppService,
                ISqlCommandAppService sqlCommandAppService,
                IAppCache appCache
            )
        {
            // Every dependency is required. A missing one fails at construction rather than at
            // first use.
            if (dbContextScopeFactory == null) throw new ArgumentNullException("dbContextScopeFactory");
            if (userRepository == null) throw new ArgumentNullException("userRepository");
            if (brokerService == null) throw new ArgumentNullException("brokerService");
            if (roleAppService == null) throw new ArgumentNullException("roleAppService");
            if (systemPermissionTypeInRoleAppService == null) throw new ArgumentNullException("systemPermissionTypeInRoleAppService");
            if (systemPermissionTypeInBranchAppService == null) throw new ArgumentNullException("systemPermissionTypeInBranchAppService");
            if (temporaryAccessControlAppService == null) throw new ArgumentNullException("temporaryAccessControlAppService");
            if (serviceBrokerConfigOptions == null) throw new ArgumentNullException("serviceBrokerConfigOptions");
            if (authorizationAppService == null) throw new ArgumentNullException("authorizationAppService");
            if (sqlCommandAppService == null) throw new ArgumentNullException("sqlCommandAppService");
            if(appCache == null) throw new ArgumentNullException("appCache");
            this._dbContextScopeFactory = dbContextScopeFactory;
            this._userRepository = userRepository;
            this._brokerService = brokerService;
            this._roleAppService = roleAppService;
            this._systemPermissionTypeInRoleAppService = systemPermissionTypeInRoleAppService;
            this._systemPermissionTypeInBranchAppService = systemPermissionTypeInBranchAppService;
            this._temporaryAccessControlAppService = temporaryAccessControlAppService;
            this._serviceBrokerConfigOptions = serviceBrokerConfigOptions;
            this._authorizationAppService = authorizationAppService;
            this._sqlCommandAppService = sqlCommandAppService;
            this._appCache = appCache;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Add a new User.
        /// </summary>
        /// <param name="userDTO">the DTO, where the subject comes from.</param>
        /// <param name="serviceHeader"></param>
        /// <returns>the new dto with the Id infered by the system.</returns>
        public async Task<UserDTO> AddNewUserAsync(UserDTO userDTO, ServiceHeader serviceHeader)
        {
            //0. check null
            if (userDTO == null)
                return null;

            //1. Patterns of input data validation
            var validator = userDTO.ProjectedAs<UserBindingModel>();
            validator.ValidateAll();
            if (validator.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, validator.ErrorMessages));

            //2. If the input username already exists abort, abort
            if (await FindUserByDescriptionAsync(userDTO.Description, serviceHeader) != null)
            {
                throw new InvalidOperationException("The specified username already exists!");
            }

            //3. If the input employee already exists abort, abort
            if (await FindUserByEmployeeIdAsync(userDTO.EmployeeId, serviceHeader) != null)
            {
                throw new InvalidOperationException("The specified employee already exists!");
            }

            //4. the service actions
            using (var ctx = _dbContextScopeFactory.Create())
            {
                // The lock state is applied after construction through Lock/UnLock instead of
                // being passed to the factory, so IsLocked always follows the DTO.
                var user = UserFactory.CreateUser(userDTO.EmployeeId, userDTO.RoleId, userDTO.Description, userDTO.SessionLocked, userDTO.TwoFactorActivated, userDTO.DashboardCode);
                if (userDTO.IsLocked)
                    user.Lock();
                else
                    user.UnLock();
                this._userRepository.Add(user, serviceHeader);

                //5. return the new dto
                var result = await ctx.SaveChangesAsync(serviceHeader) > 0 ? user.ProjectedAs<UserDTO>() : null;
                if (result != null)
                {
                    // The broker is notified only after a successful save, and with the projected
                    // DTO, so downstream consumers see the stored state.
                    _brokerService.ProcessUserRequests(DMLCommand.Add, serviceHeader, result);
                }
                return result;
            }
        }

        /// <summary>
        /// Update the user already in data source.
        /// </summary>
        /// <param name="userDTO">the dto updated with new values.</param>
        /// <param name="serviceHeader"></param>
        /// <returns>true if possible.</returns>
        public async Task<bool> UpdateUserAsync(UserDTO userDTO, ServiceHeader serviceHeader)
        {
            //0. check null
            if (userDTO == null)
                return false;

            //1. Patterns of input data validation
            var validator = userDTO.ProjectedAs<UserBindingModel>();
            validator.ValidateAll();
            if (validator.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, validator.ErrorMessages));

            //2. If the input username already exists abort, abort
            var userDTOWithSameDescription = await FindUserByDescriptionAsync(userDTO.Description, serviceHeader);
            if (userDTOWithSameDescription != null)
            {
                // The user being updated may keep its own description. Only a different user with
                // the same description is a conflict.
                if (userDTOWithSameDescription.Id != userDTO.Id)
                {
                    throw new InvalidOperationException("The specified username already exists!");
                }
            }

            //3. If the input employee already exists abort, abort
            var userDTOWithSameEmployee = await FindUserByEmployeeIdAsync(userDTO.EmployeeId, serviceHeader);
            if (userDTOWithSameEmployee != null)
            {
                // The user may keep its own employee. Only a different user linked to the employee
                // is a conflict.
                if (userDTOWithSameEmployee.Id != userDTO.Id)
                {
                    throw new InvalidOperationException("The specified employee already exists!");
                }
            }

            //4. the service actions
            using (var ctx = _dbContextScopeFactory.Create())
            {
                var userToUpdate = await _userRepository.GetAsync(userDTO.Id, serviceHeader);
                if (userToUpdate != null)
                {
                    //Prepare an empty user with the current values of the DTO
                    var userUpdated = UserFactory.CreateUser(userDTO.EmployeeId, userDTO.RoleId, userDTO.Description, userDTO.SessionLocked, userDTO.TwoFactorActivated, userDTO.DashboardCode);
                    // The Description from the factory is overwritten with the stored value, so
                    // this update never renames the user. The uniqueness check on Description
                    // above still uses the value from the DTO.
                    userUpdated.Description = userToUpdate.Description;

                    //Copy all required fields to the userUpdated
                    userUpdated.IsThirdPartyNotified = userDTO.IsThirdPartyNotified;
                    userUpdated.ThirdPartyNotifiedResponse = userDTO.ThirdPartyNotifiedResponse;
                    userUpdated.ThirdPartyReference = userDTO.ThirdPartyReference;
                    userUpdated.DashboardCode = userDTO.DashboardCode;
                    if (userDTO.IsLocked)
                        userUpdated.Lock();
                    else
                        userUpdated.UnLock();

                    //Update fields from userUpdated in the original user
                    _userRepository.Merge(userToUpdate, userUpdated, serviceHeader);
                }

                // Returns false both when the user does not exist and when nothing changed.
                return await ctx.SaveChangesAsync(serviceHeader) > 0;
            }
        }

        /// <summary>
        /// Updates the user session locked asynchronous.
        /// </summary>
        /// <param name="thirdPartyReference">The third party reference.</param>
        /// <param name="sessionLocked">if set to <c>true</c> [session locked].</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>A Task.</returns>
        public async Task<bool> UpdateUserSessionLockedAsync(string thirdPartyReference, bool sessionLocked, ServiceHeader serviceHeader)
        {
            if (string.IsNullOrWhiteSpace(thirdPartyReference))
                return false;

            //4. the service actions
            using (var ctx = _dbContextScopeFactory.Create())
            {
                //1. get the specification
                var spec = UserSpecifications.WithThirdPartyReference(thirdPartyReference);

                //3. full-text search on page of matching elements
                var users = await this._userRepository.AllMatchingAsync(spec, serviceHeader);

                // The flag is changed only when the reference matches exactly one user. With none
                // or several matches, nothing is modified, SaveChanges reports no rows and the
                // method returns false.
                if (users != null && users.Any() && users.Count == 1)
                {
                    users.FirstOrDefault().SessionLocked = sessionLocked;
                }

                return await ctx.SaveChangesAsync(serviceHeader) > 0;
            }
        }

        /// <summary>
        /// Updates the user two factor activated asynchronous.
        /// </summary>
        /// <param name="thirdPartyReference">The third party reference.</param>
        /// <param name="twoFactorActivated">if set to <c>true</c> [two factor activated].</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>A Task.</returns>
        public async Task<bool> UpdateUserTwoFactorActivatedAsync(string thirdPartyReference, bool twoFactorActivated, ServiceHeader serviceHeader)
        {
            if (string.IsNullOrWhiteSpace(thirdPartyReference))
                return false;

            //4. the service actions
            using (var ctx = _dbContextScopeFactory.Create())
            {
                //1. get the specification
                var spec = UserSpecifications.WithThirdPartyReference(thirdPartyReference);

                //3. full-text search on page of matching elements
                var users = await this._userRepository.AllMatchingAsync(spec, serviceHeader);

                // The flag is changed only on a single exact match. Ambiguous or unknown
                // references leave the data untouched and return false.
                if (users != null && users.Any() && users.Count == 1)
                {
                    users.FirstOrDefault().TwoFactorActivated = twoFactorActivated;
                }

                return await ctx.SaveChangesAsync(serviceHeader) > 0;
            }
        }

        /// <summary>
        /// Find the users.
        /// </summary>
        /// <param name="serviceHeader"></param>
        /// <returns>the users do not have the permission to ignore the default filter over the sequential id.</returns>
        public async Task<List<UserDTO>> FindUsersAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var items = await this._userRepository.GetAllAsync(serviceHeader);
                return items?.ProjectedAsCollection<UserDTO>();
            }
        }

        /// <summary>
        /// Find the users without asynchronous task.
        /// </summary>
        /// <param name="serviceHeader"></param>
        /// <returns>the users do not have the permission to ignore the default filter over the sequential id.</returns>
        public List<UserDTO> FindUsers(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var items = this._userRepository.GetAll(serviceHeader);
                return items?.ProjectedAsCollection<UserDTO>();
            }
        }

        /// <summary>
        /// Finds the cached users.
        /// </summary>
        /// <returns>The cached users or the call to FindUsers.</returns>
        public List<UserDTO> FindCachedUsers(ServiceHeader serviceHeader)
        {
            // The key is per ApplicationDomainName, so tenants do not share entries. Nothing in
            // this class clears the entry, so adds and updates here are not reflected until the
            // cache expires.
            return _appCache.GetOrAdd(
                serviceHeader.ApplicationDomainName + "_Users",
                () => FindUsers(serviceHeader));
        }
        /// <summary>
        /// Find the users by full-text search in a paginated way.
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="text">the full-text to search.</param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public async Task<PageCollectionInfo<UserDTO>> FindUsersAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                //1. get the specification
                var spec = UserSpecifications.DefaultSpec();

                //2. define sort clause
                var sortClause = new List<string> { "SequentialId" };

                //3. full-text search on page of matching elements
                var items = await this._userRepository.AllMatchingPagedAsync(spec, pageIndex, pageSize, sortClause, false, serviceHeader);
                if (items != null)
                {
                    var result = items.PageCollection.ProjectedAsCollection<UserDTO>();
                    var itemsCount = items.ItemsCount;
                    return new PageCollectionInfo<UserDTO> { PageCollection = result, ItemsCount = itemsCount };
                }
                return null;
            }
        }

        /// <summary>
        /// Find the users by full-text search in a paginated way.
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="text">the full-text to search.</param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public async Task<PageCollectionInfo<UserDTO>> FindUsersAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                //1. get the specification
                var spec = UserSpecifications.FullText(text);

                //2. define sort clause
                var sortClause = new List<string> { "SequentialId" };

                //3. full-text search on page of matching elements
                var items = await this._userRepository.AllMatchingPagedAsync(spec, pageIndex, pageSize, sortClause, true, serviceHeader);
                if (items != null)
                {
                    var result = items.PageCollection.ProjectedAsCollection<UserDTO>();
                    var itemsCount = items.ItemsCount;
                    return new PageCollectionInfo<UserDTO> { PageCollection = result, ItemsCount = itemsCount };
                }
                return null;
            }
        }

        /// <summary>
        /// Find the users by full-text search in a paginated way.
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="text">the full-text to search.</param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public async Task<PageCollectionInfo<UserDTO>> FindUsersAsync(string text, int pageIndex, int pageSize, int employeeFilter, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                //1. get the specification
                var spec = UserSpecifications.FullTextWithFilter(text,employeeFilter);

                //2. define sort clause
                var sortClause = new List<string> { "SequentialId" };

                //3. full-text search on page of matching elements
                var items = await this._userRepository.AllMatchingPagedAsync(spec, pageIndex, pageSize, sortClause, true, serviceHeader);
                if (items != null)
                {
                    var result = items.PageCollection.ProjectedAsCollection<UserDTO>();
                    var itemsCount = items.ItemsCount;
                    return new PageCollectionInfo<UserDTO> { PageCollection = result, ItemsCount = itemsCount };
                }
                return null;
            }
        }

        /// <summary>
        /// Find an user by id.
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="serviceHeader"></param>
        /// <returns>the user ignoring the default filter over the sequential id.</returns>
        public async Task<UserDTO> FindUserAsync(Guid userId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var item = await this._userRepository.GetAsync(userId, serviceHeader);
                return item?.ProjectedAs<UserDTO>();
            }
        }

        /// <summary>
        /// Find an user by ThirdPartyReference.
        /// </summary>
        /// <param name="thirdPartyReference"></param>
        /// <param name="serviceHeader"></param>
        /// <returns>the user ignoring the default filter over the sequential id.</returns>
        public async Task<UserDTO> FindUserAsync(string thirdPartyReference, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                //1. get the specification
                var spec = UserSpecifications.WithThirdPartyReference(thirdPartyReference);

                //3. full-text search on page of matching elements
                var items = await this._userRepository.AllMatchingAsync(spec, serviceHeader);
                if (items != null && items.Any())
                {
                    // If several users share the reference, the first one returned wins, and no
                    // order is specified.
                    return items.FirstOrDefault().ProjectedAs<UserDTO>();
                }
                return null;
            }
        }

        /// <summary>
        /// Find the users by full-text search in a paginated way.
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="daysCap"></param>
        /// <param name="serviceHeader"></param>
        /// <returns>
        /// the employees not related with any other existing user.
        /// </returns>
        public async Task<PageCollectionInfo<UserDTO>> FindQueableUsersAsync(int pageIndex, int pageSize, int daysCap, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                //1. get the specification
                var spec = UserSpecifications.QueableUsers(daysCap);

                //2. define sort clause
                var sortClause = new List<string> { "SequentialId" };

                //3. full-text search on page of matching elements
                var items = await this._userRepository.AllMatchingPagedAsync(spec, pageIndex, pageSize, sortClause, true, serviceHeader);
                if (items != null)
                {
                    var result = items.PageCollection.ProjectedAsCollection<UserDTO>();
                    var itemsCount = items.ItemsCount;
                    return new PageCollectionInfo<UserDTO> { PageCollection = result, ItemsCount = itemsCount };
                }
                return null;
            }
        }


        /// <summary>
        /// Find an employeer by userId.
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="serviceHeader"></param>
        /// <returns>the user ignoring the default filter over the sequential id.</returns>
        public async Task<EmployeeDTO> FindEmployeeAsync(Guid userId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var user = await this._userRepository.GetAsync(userId, serviceHeader);
                if (user != null)
                {
                    // The employee is read from the navigation property inside the read-only
                    // scope. Projection must happen here, before the scope is disposed.
                    return user.Employee.ProjectedAs<EmployeeDTO>();
                }
                return null;
            }
        }

        /// <summary>
        /// Find an employee by ThirdPartyReference.
        /// </summary>
        /// <param name="thirdPartyReference"></param>
        /// <param name="serviceHeader"></param>
        /// <returns>the user ignoring the default filter over the sequential id.</returns>
        public async Task<EmployeeDTO> FindEmployeeAsync(string thirdPartyReference, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                //1. get the specification
                var spec = UserSpecifications.WithThirdPartyReference(thirdPartyReference);

                //3. full-text search on page of matching elements
                var users = await this._userRepository.AllMatchingAsync(spec, serviceHeader);
                if (users != null && users.Any())
                {
                    var employeeDTO = users.Select(x => x.Employee).FirstOrDefault().ProjectedAs<EmployeeDTO>();
                    if (employeeDTO != null)
                        employeeDTO.AuthorizedBranches = this._authorizationAppService.GetBranchesForEmployee(employeeDTO.Id, serviceHeader);
                    return employeeDTO;
                }
                return null;
            }
        }

        public async Task<List<EmployeeDTO>> FindEmployeesAsync(Guid roleId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = UserSpecifications.WithRoleId(roleId);

                //3. full-text search on page of matching elements
                var users = await this._userRepository.AllMatchingAsync(spec, serviceHeader);
                if (users != null && users.Any())
                {
                    return users.Select(x => x.Employee).ProjectedAsCollection<EmployeeDTO>();
                }
                return new List<EmployeeDTO>();
            }
        }

        public async Task<PageCollectionInfo<EmployeeDTO>> FindEmployeesAsync(Guid roleId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                //1. get the specification
                var spec = UserSpecifications.WithRoleId(roleId, text);

                //2. define sort clause
                var sortClause = new List<string> { "SequentialId" };

                //2. full-text search on page of matching elements
                var items = await this._userRepository.AllMatchingPagedAsync(spec, pageIndex, pageSize, sortClause, true, serviceHeader);
                if (items != null)
                {
                    // An empty page gives an empty list instead of projecting nothing, and
                    // ItemsCount still reports the total.
                    var result = items.PageCollection.Any() ? items.PageCollection.Select(x => x.Employee).ProjectedAsCollection<EmployeeDTO>() : new List<EmployeeDTO>();
                    var itemsCount = items.ItemsCount;
                    return new PageCollectionInfo<EmployeeDTO> { PageCollection = result, ItemsCount = itemsCount };
                }
                // When the repository returns null, an empty page object is returned instead of
                // null, unlike the user page queries.
                return new PageCollectionInfo<EmployeeDTO>();
            }
        }

        /// <summary>
        /// Find an role by userId.
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="serviceHeader"></param>
        /// <returns>the user ignoring the default filter over the sequential id.</returns>
        public async Task<RoleDTO> FindRoleAsync(Guid userId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var user = await this._userRepository.GetAsync(userId, serviceHeader);
                if (user != null)
                {
                    return user.Role.ProjectedAs<RoleDTO>();
                }
                return null;
            }
        }

        /// <summary>
        /// Finds the menus by third party reference asynchronous.
        /// </summary>
        /// <param name="thirdPartyReference">The third party reference.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>A Task.</returns>
        public async Task<List<int>> FindMenusByThirdPartyReferenceAsync(string thirdPartyReference, ServiceHeader serviceHeader)
        {
            // A blank reference gives an empty list, but an unknown user gives null. Callers treat
            // null and empty alike.
            if (string.IsNullOrWhiteSpace(thirdPartyReference))
                return new List<int>();

            //1. Find User
            var user = await FindUserAsync(thirdPartyReference, serviceHeader);
            // Null means the user is missing. An empty list means the user exists but the role has
            // no menus.
            if (user == null)
                return null;

            //2. Find Menus connectted with user's role
            var roleMenuCodes = await _roleAppService.GetMenusForRoleAsync(user.RoleId, serviceHeader);
            if (roleMenuCodes != null && roleMenuCodes.Any())
                return roleMenuCodes.Select(x => x.MenuId).ToList();
            else
                return new List<int>();
        }

        /// <summary>
        /// Finds the menus by user identifier asynchronous.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>A Task.</returns>
        public async Task<List<int>> FindMenusByUserIdAsync(Guid userId, ServiceHeader serviceHeader)
        {
            //1. Find User
            var user = await FindUserAsync(userId, serviceHeader);
            if (user == null)
                return null;

            //2. Find Menus connectted with user's role
            var roleMenuCodes = await _roleAppService.GetMenusForRoleAsync(user.RoleId, serviceHeader);
            if (roleMenuCodes != null && roleMenuCodes.Any())
                return roleMenuCodes.Select(x => x.MenuId).ToList();
            else
                return new List<int>();
        }

        /// <summary>
        /// Finds the role by third party reference asynchronous.
        /// </summary>
        /// <param name="thirdPartyReference">The third party reference.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>A Task.</returns>
        public async Task<RoleDTO> FindRoleByThirdPartyReferenceAsync(string thirdPartyReference, ServiceHeader serviceHeader)
        {
            //1. Find User
            var user = await FindUserAsync(thirdPartyReference, serviceHeader);
            if (user == null)
                return null;

            return await FindRoleAsync(user.Id, serviceHeader);
        }

        /// <summary>
        /// Finds the user metadata asynchronous.
        /// </summary>
        /// <param name="thirdPartyReference">The third party reference.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>A Task.</returns>
        public async Task<UserMetadataDTO> FindUserMetadataAsync(string thirdPartyReference, ServiceHeader serviceHeader)
        {
            var userMetadataDTO = new UserMetadataDTO();

            //1. Find the user
            var userDTO = await FindUserAsync(thirdPartyReference, serviceHeader);

            //2. Find the user's menus
            var userMenuCodes = await FindMenusByThirdPartyReferenceAsync(thirdPartyReference, serviceHeader);

            // A user without menus gets an empty metadata object, just as an unknown user does.
            if (userDTO == null || userMenuCodes == null || !userMenuCodes.Any())
                return userMetadataDTO;

            //4. Find the temporary access control
            var temporaryAccessControlDTO = _temporaryAccessControlAppService.FindActiveTemporaryAccessControlByEmployeeId(userDTO.EmployeeId, serviceHeader);
            // An active temporary access control replaces the employee's branch and designation in
            // the returned metadata only. The stored user is not changed.
            if (temporaryAccessControlDTO != null)
            {
                userDTO.EmployeeBranchId = temporaryAccessControlDTO.BranchId;
                userDTO.EmployeeBranchDescription = temporaryAccessControlDTO.BranchDescription;
                userDTO.EmployeeBranchCode = temporaryAccessControlDTO.BranchCode;
                userDTO.EmployeeBranchNumberingSeriesId = temporaryAccessControlDTO.BranchNumberingSeriesId;
                userDTO.EmployeeDesignationId = temporaryAccessControlDTO.DesignationId;
                userDTO.EmployeeDesignationDescription = temporaryAccessControlDTO.DesignationDescription;
            }

            // The projection must come after the override so that the metadata carries the
            // temporary branch values.
            userMetadataDTO = userDTO.ProjectedAs<UserMetadataDTO>();
            userMetadataDTO.MenuCodes = userMenuCodes;

            return userMetadataDTO;
        }

        /// <summary>
        /// Finds the user metadata asynchronous.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>A Task.</returns>
        public async Task<UserMetadataDTO> FindUserMetadataAsync(Guid userId, ServiceHeader serviceHeader)
        {
            var userMetadataDTO = new UserMetadataDTO();

            //1. Find the user
            var userDTO = await FindUserAsync(userId, serviceHeader);

            //2. Find the user's menus
            var userMenuCodes = await FindMenusByUserIdAsync(userId, serviceHeader);

            if (userDTO == null || userMenuCodes == null || !userMenuCodes.Any())
                return userMetadataDTO;

            //4. Find the temporary access control
            var temporaryAccessControlDTO = _temporaryAccessControlAppService.FindActiveTemporaryAccessControlByEmployeeId(userDTO.EmployeeId, serviceHeader);
            if (temporaryAccessControlDTO != null)
            {
                userDTO.EmployeeBranchId = temporaryAccessControlDTO.BranchId;
                userDTO.EmployeeBranchDescription = temporaryAccessControlDTO.BranchDescription;
                userDTO.EmployeeBranchCode = temporaryAccessControlDTO.BranchCode;
                userDTO.EmployeeBranchNumberingSeriesId = temporaryAccessControlDTO.BranchNumberingSeriesId;
                userDTO.EmployeeDesignationId = temporaryAccessControlDTO.DesignationId;
                userDTO.EmployeeDesignationDescription = temporaryAccessControlDTO.DesignationDescription;
            }

            userMetadataDTO = userDTO.ProjectedAs<UserMetadataDTO>();
            userMetadataDTO.MenuCodes = userMenuCodes;

            return userMetadataDTO;
        }

        /// <summary>
        /// Find an user by username.
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="serviceHeader"></param>
        /// <returns>the user.</returns>
        public async Task<UserDTO> FindUserByUsernameAsync(string userName, ServiceHeader serviceHeader)
        {
            return await FindUserByDescriptionAsync(userName, serviceHeader);
        }

        /// <summary>
        /// Finds the existing user by employee identifier.
        /// </summary>
        /// <param name="employeeId">The employee identifier.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>user.</returns>
        public async Task<UserDTO> FindExistingUserByEmployeeId(Guid employeeId, ServiceHeader serviceHeader)
        {
            return await FindUserByEmployeeIdAsync(employeeId, serviceHeader);
        }

        /// <summary>
        /// Determines whether is user authorized to access system permission type asynchronous.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="thirdPartyReference">The third party reference.</param>
        /// <param name="systemPermissionType">Type of the system permission.</param>
        /// <param name="targetBranchId">The target branch identifier.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>A Task.</returns>
        public async Task<bool> IsUserAuthorizedToAccessSystemPermissionTypeAsync(string userName, string thirdPartyReference, int systemPermissionType, Guid? targetBranchId, ServiceHeader serviceHeader)
        {
            // A blank user name is denied before any lookup. The root check depends on a non-empty
            // name.
            if (string.IsNullOrWhiteSpace(userName))
                return false;

            //If is the root user, return true immediately
            var rootUserName = _serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).IdentityServerRootUserName;
            // The root user bypasses every role, branch and suppression check. The comparison
            // ignores case, and a blank configured root name turns the bypass off.
            if (!string.IsNullOrWhiteSpace(rootUserName) && userName.Equals(rootUserName, StringComparison.OrdinalIgnoreCase))
                return true;

            //System permissions of type <systemPermissionType> are defined for a set of roles
            var rolesForSystemPermissionType = await _systemPermissionTypeInRoleAppService.FindRolesBySystemPermissionTypeAsync(systemPermissionType, serviceHeader);

            //System permissions of type <systemPermissionType> are defined for a set of branches
            var branchesForSystemPermissionType = await _systemPermissionTypeInBranchAppService.FindBranchesBySystemPermissionTypeAsync(systemPermissionType, serviceHeader);

            // Null lists deny access. Empty lists also end in denial, because Any() over an empty
            // list is false.
            if (rolesForSystemPermissionType == null || branchesForSystemPermissionType == null)
                return false;

            //The user thirdPartyReference has a given role
            var roleForCurrentUser = await FindRoleByThirdPartyReferenceAsync(thirdPartyReference, serviceHeader);
            if (roleForCurrentUser == null)
                return false;

            //Recover the branch that is configured in the user employee
            var employeeDTO = await FindEmployeeAsync(thirdPartyReference, serviceHeader);
            // When no employee is found for the reference, control falls through to the final
            // deny, so a user without an employee is never authorized.
            if (employeeDTO != null)
            {
                //The user thirdPartyReference can have some denial of permission
                var temporarySuppressedPermissionsDTO = _temporaryAccessControlAppService.FindActiveTemporaryAccessControlSuppressedPermissionsByEmployeeId(employeeDTO.Id, serviceHeader);
                // A suppression from an active temporary access control overrides everything below
                // it. A suppressed permission is denied even when the role and branch would allow
                // it.
                if (temporarySuppressedPermissionsDTO != null && systemPermissionType.In(temporarySuppressedPermissionsDTO.Select(x => x.SystemPermissionType).ExtendedToArray()))
                    return false;

                //Revaluate if the user is authorized if and only if the roles and branches configured on
                //system permision are existent in the role and branch of the user configurations
                bool isAuthAtFirstLevel = false;
                // Both conditions must hold: the user's role must be one of the roles configured
                // for the permission, and the employee's home branch must be one of the configured
                // branches. Example: roles {A, B}, branches {X}, a user with role A in branch Y is
                // denied.
                var isRoleAuthorized = rolesForSystemPermissionType.Any(x => x.Id == roleForCurrentUser.Id);
                // This uses the employee's own BranchId from the user record. The temporary-access
                // branch override applied in FindUserMetadataAsync is not used here.
                var isBranchAuthorized = branchesForSystemPermissionType.Any(x => x.Id == employeeDTO.BranchId);
                isAuthAtFirstLevel = isRoleAuthorized && isBranchAuthorized;

                if (isAuthAtFirstLevel)
                {
                    //Test the target branch directly on the AuthorizedBranches collection instead of calling the database again
                    if (targetBranchId != null && targetBranchId != Guid.Empty)
                    {
                        if (employeeDTO.AuthorizedBranches == null)
                            isAuthAtFirstLevel = false;
                        else
                            isAuthAtFirstLevel = employeeDTO.AuthorizedBranches.Any(x => x.Id == targetBranchId);
                    }
                }

                return isAuthAtFirstLevel;
            }

            //By default, deny the access
            return false;
        }

        /// <summary>
        /// Finds the users.
        /// </summary>
        /// <param name="systemPermissionType">Type of the system permission.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>A Task containing the list.</returns>
        public async Task<List<UserDTO>> FindUsersAsync(int systemPermissionType, ServiceHeader serviceHeader)
        {
            var userDTOs = new List<UserDTO>();

            //System permissions of type systemPermissionType in SECUENTIAL ID OF ROLE BRANCH TARGET
            var rolesForSystemPermissionType = await _systemPermissionTypeInRoleAppService.FindRolesBySystemPermissionTypeAsync(systemPermissionType, serviceHeader);

            //Configured roles have systemPermissionType
            if (rolesForSystemPermissionType != null && rolesForSystemPermissionType.Any())
            {
                //For each role
                foreach (var roleDTO in rolesForSystemPermissionType)
                {
                    //Search the users at the level of <role>
                    var usersForCurrentRole = await FindUsersAsync(roleDTO.Id, serviceHeader);
                    if (usersForCurrentRole != null && usersForCurrentRole.Any())
                    {
                        //Add unknown users for current permission type
                        userDTOs.AddRange(usersForCurrentRole.Where(b => !userDTOs.Any(a => a.Id == b.Id)));
                    }
                }
            }

            return userDTOs;
        }

        /// <summary>
        /// Finds the users.
        /// </summary>
        /// <param name="roleId">The role identifier.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>A list with the users.</returns>
        public async Task<List<UserDTO>> FindUsersAsync(Guid roleId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                //1. get the specification
                var spec = UserSpecifications.WithRoleId(roleId);

                //3. full-text search on page of matching elements
                var users = await this._userRepository.AllMatchingAsync(spec, serviceHeader);
                if (users != null && users.Any())
                {
                    return users.ProjectedAsCollection<UserDTO>();
                }
                return new List<UserDTO>();
            }
        }
        public EmployeeDTO FindEmployeeByDescription(string description, ServiceHeader serviceHeader,bool includeAuthorizedBranches)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                //1. get the specification
                var spec = UserSpecifications.WithDescription(description);

                //3. full-text search on page of matching elements
                var users = this._userRepository.AllMatching(spec, serviceHeader);
                EmployeeDTO employee = null;
                if (users != null && users.Any())
                {
                    employee = users.Select(x => x.Employee).FirstOrDefault().ProjectedAs<EmployeeDTO>();
                    // Authorized branches are loaded only on request, and they are needed by the
                    // target-branch check in IsUserAuthorizedToAccessSystemPermissionTypeAsync.
                    if(employee != null && includeAuthorizedBranches)
                    {
                        employee.AuthorizedBranches = this._authorizationAppService.GetBranchesForEmployee(employee.Id, serviceHeader);
                    }
                }
                return employee;
            }
        }


        /// <summary>
        /// Determines whether [is user text based two factor enabled asynchronous] [the specified description].
        /// </summary>
        /// <param name="description">The description.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>A Task.</returns>
        public async Task<bool> IsUserTextBasedTwoFactorEnabledAsync(string description, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                bool res = false;
                //1. get the specification
                var spec = UserSpecifications.WithDescription(description);

                //3. full-text search on page of matching elements
                var users = this._userRepository.AllMatching(spec, serviceHeader);
                EmployeeDTO employee = null;
                if (users != null && users.Any())
                {
                    employee = users.Select(x => x.Employee).FirstOrDefault().ProjectedAs<EmployeeDTO>();
                    if (employee != null)
                    {
                        // Returns false when no user matches the description.
                        res = employee.EnforceTextBased2FA;
                    }
                }
                return res;
            }
        }

        /// <summary>
        /// Resets the user lockout end.
        /// </summary>
        /// <param name="thirdPartyReference">The third party reference.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>true if possible.</returns>
        public async Task<bool> ResetUserLockoutEndAsync(string thirdPartyReference, ServiceHeader serviceHeader)
        {
            //1. As we need to call the BD, we need to call this functionality here, because other applications can not call service broker queries
            return await _sqlCommandAppService.ResetUserLockoutEndAsync(thirdPartyReference, serviceHeader);
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Find an user by username.
        /// </summary>
        /// <param name="description"></param>
        /// <param name="serviceHeader"></param>
        /// <returns>the user.</returns>
        private async Task<UserDTO> FindUserByDescriptionAsync(string description, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                //1. get the specification
                var spec = UserSpecifications.WithDescription(description);

                //3. full-text search on page of matching elements
                var items = await this._userRepository.AllMatchingAsync(spec, serviceHeader);
                if (items != null && items.Any())
                {
                    // Only the first match is returned. Uniqueness is enforced by AddNewUserAsync
                    // and UpdateUserAsync, not by this lookup.
                    var result = items.FirstOrDefault().ProjectedAs<UserDTO>();
                    return result;
                }
                return null;
            }
        }

        /// <summary>
        /// Find an user by employee id.
        /// </summary>
        /// <param name="employeeId"></param>
        /// <param name="serviceHeader"></param>
        /// <returns>the user.</returns>
        private async Task<UserDTO> FindUserByEmployeeIdAsync(Guid employeeId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                //1. get the specification
                var spec = UserSpecifications.WithEmployeeId(employeeId);

                //3. full-text search on page of matching elements
                var items = await this._userRepository.AllMatchingAsync(spec, serviceHeader);
                if (items != null && items.Any())
                {
                    // Only the first match is returned. Each employee is expected to have at most
                    // one user, as enforced on add and update.
                    var result = items.FirstOrDefault().ProjectedAs<UserDTO>();
                    return result;
                }
                return null;
            }
        }
        #endregion
    }
}
