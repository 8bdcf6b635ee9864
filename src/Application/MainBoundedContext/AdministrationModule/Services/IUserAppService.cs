using System;
using System.Collections.Generic;
using System.ServiceModel;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.AdministrationModule.Services
{
    /// <summary>
    /// Exposes operations related to the user aggregate
    /// </summary>
    [ServiceContract]
    public interface IUserAppService
    {
        /// <summary>
        /// Adds a new user
        /// </summary>
        /// <param name="userDTO">User DTO to add</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>
        /// User DTO
        /// </returns>
        [OperationContract]
        Task<UserDTO> AddNewUserAsync(UserDTO userDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Updates an existing user
        /// </summary>
        /// <param name="userDTO">User DTO to update</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>
        /// True if successfull, false otherwise
        /// </returns>
        [OperationContract]
        Task<bool> UpdateUserAsync(UserDTO userDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Updates the user session locked.
        /// </summary>
        /// <param name="thirdPartyReference">The third party reference.</param>
        /// <param name="sessionLocked">if set to <c>true</c> [session locked].</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>
        /// True if successfull, false otherwise
        /// </returns>
        [OperationContract]
        Task<bool> UpdateUserSessionLockedAsync(string thirdPartyReference, bool sessionLocked, ServiceHeader serviceHeader);

        /// <summary>
        /// updates the user two-factor activated.
        /// </summary>
        /// <param name="thirdPartyReference">The third party reference.</param>
        /// <param name="twoFactorActivated">if set to <c>true</c> [two factor activated].</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>
        /// True if successfull, false otherwise
        /// </returns>
        [OperationContract]
        Task<bool> UpdateUserTwoFactorActivatedAsync(string thirdPartyReference, bool twoFactorActivated, ServiceHeader serviceHeader);

        /// <summary>
        /// Resets the user lockout end.
        /// </summary>
        /// <param name="thirdPartyReference">The third party reference.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>
        /// True if successfull, false otherwise
        /// </returns>
        [OperationContract]
        Task<bool> ResetUserLockoutEndAsync(string thirdPartyReference, ServiceHeader serviceHeader);
        
        /// <summary>
        /// Gets a list of all users
        /// </summary>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>
        /// List of UserDTO
        /// </returns>
        [OperationContract]
        Task<List<UserDTO>> FindUsersAsync(ServiceHeader serviceHeader);

        /// <summary>
        /// finds the users.
        /// </summary>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>
        /// List of UserDTO
        /// </returns>
        [OperationContract]
        List<UserDTO> FindUsers(ServiceHeader serviceHeader);

        /// <summary>
        /// finds the cached users.
        /// </summary>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>
        /// List of UserDTO
        /// </returns>
        [OperationContract]
        List<UserDTO> FindCachedUsers(ServiceHeader serviceHeader);

        /// <summary>
        /// Get page collection of users
        /// </summary>
        /// <param name="pageIndex">Index of the page to read</param>
        /// <param name="pageSize">Size of the page to read</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>
        /// List of UserDTO
        /// </returns>
        [OperationContract(Name = "FindUsersInPage")]
        Task<PageCollectionInfo<UserDTO>> FindUsersAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds the users asynchronous.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>
        /// List of UserDTO
        /// </returns>
        [OperationContract(Name = "FindUsersByFilterInPage")]
        Task<PageCollectionInfo<UserDTO>> FindUsersAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds the users asynchronous
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="employeeFilter">The employee filter.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>
        /// List of UserDTO
        /// </returns>
        [OperationContract(Name = "FindUsersByFilterAndEmployeeFilterInPage")]
        Task<PageCollectionInfo<UserDTO>> FindUsersAsync(string text, int pageIndex, int pageSize, int employeeFilter, ServiceHeader serviceHeader);

        /// <summary>
        /// Gets the specific user.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>
        /// UserDTO
        /// </returns>
        [OperationContract]
        Task<UserDTO> FindUserAsync(System.Guid userId, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds the employee.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>
        /// EmployeeDTO
        /// </returns>
        [OperationContract]
        Task<EmployeeDTO> FindEmployeeAsync(System.Guid userId, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds the role.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>
        /// RoleDTO
        /// </returns>
        [OperationContract]
        Task<RoleDTO> FindRoleAsync(System.Guid userId, ServiceHeader serviceHeader);

        /// <summary>
        /// Gets the specific user.
        /// </summary>
        /// <param name="thirdPartyReference">The third party reference.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>
        /// UserDTO
        /// </returns>
        [OperationContract(Name = "FindUserByThirdPartyReference")]
        Task<UserDTO> FindUserAsync(string thirdPartyReference, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds the employee.
        /// </summary>
        /// <param name="thirdPartyReference">The third party reference.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>
        /// EmployeeDTO
        /// </returns>
        [OperationContract(Name = "FindEmployeeByThirdPartyReference")]
        Task<EmployeeDTO> FindEmployeeAsync(string thirdPartyReference, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds the employees.
        /// </summary>
        /// <param name="roleId">The role id.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>
        /// List of EmployeeDTO
        /// </returns>
        [OperationContract]
        Task<List<EmployeeDTO>> FindEmployeesAsync(Guid roleId, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds the employees.
        /// </summary>
        /// <param name="roleId">The role id.</param>
        /// <param name="text">The text.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>
        /// List of EmployeeDTO
        /// </returns>
        [OperationContract(Name = "FindEmployeesByFilterInPage")]
        Task<PageCollectionInfo<EmployeeDTO>> FindEmployeesAsync(Guid roleId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds the queable users asynchronous.
        /// </summary>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="daysCap">The days cap.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>
        /// List of queable Users
        /// </returns>
        [OperationContract]
        Task<PageCollectionInfo<UserDTO>> FindQueableUsersAsync(int pageIndex, int pageSize, int daysCap, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds the menus asynchronous.
        /// </summary>
        /// <param name="thirdPartyReference">The third party reference.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>
        /// List of system menu codes
        /// </returns>
        [OperationContract]
        Task<List<int>> FindMenusByThirdPartyReferenceAsync(string thirdPartyReference, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds the role of the user asynchronous by third party reference.
        /// </summary>
        /// <param name="thirdPartyReference">The third party reference.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>
        /// RoleDTO
        /// </returns>
        [OperationContract]
        Task<RoleDTO> FindRoleByThirdPartyReferenceAsync(string thirdPartyReference, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds the user metadata asynchronous.
        /// </summary>
        /// <param name="thirdPartyReference">The third party reference.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>
        /// UserMetadataDTO
        /// </returns>
        [OperationContract]
        Task<UserMetadataDTO> FindUserMetadataAsync(string thirdPartyReference, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds the user metadata asynchronous.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>
        /// UserMetadataDTO
        /// </returns>
        [OperationContract(Name = "FindUserMetadataByUserId")]
        Task<UserMetadataDTO> FindUserMetadataAsync(Guid userId, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds the specific user by username asynchronously.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>
        /// UserDTO
        /// </returns>
        [OperationContract]
        Task<UserDTO> FindUserByUsernameAsync(string userName, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds the existing user by employee identifier.
        /// </summary>
        /// <param name="employeeId">The employee identifier.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>User Found</returns>
        [OperationContract]
        Task<UserDTO> FindExistingUserByEmployeeId(Guid employeeId, ServiceHeader serviceHeader);

        /// <summary>
        /// Determines whether [is user authorized to access system permission type asynchronous] [the specified user name].
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="thirdPartyReference">The third party reference.</param>
        /// <param name="systemPermissionType">Type of the system permission.</param>
        /// <param name="targetBranchId">The target branch identifier.</param>
        /// <param name="serviceHeader">The service header,</param>
        /// <returns>
        ///   <c>true</c> if [is user authorized to access system permission type asynchronous] [the specified user name]; otherwise, <c>false</c>.
        /// </returns>
        [OperationContract]
        Task<bool> IsUserAuthorizedToAccessSystemPermissionTypeAsync(string userName, string thirdPartyReference, int systemPermissionType, Guid? targetBranchId, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds the users asynchronous.
        /// </summary>
        /// <param name="systemPermissionType">Type of the system permission.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        [OperationContract(Name = "FindUsersBySystemPermissionType")]
        Task<List<UserDTO>> FindUsersAsync(int systemPermissionType, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds the users asynchronous.
        /// </summary>
        /// <param name="roleId">The role identifier.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        [OperationContract(Name = "FindUsersByRoleId")]
        Task<List<UserDTO>> FindUsersAsync(Guid roleId, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds the employee by description.
        /// </summary>
        /// <param name="description">The description.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <param name="includeAuthorizedBranches">if set to <c>true</c> [include authorized branches].</param>
        /// <returns></returns>
        [OperationContract]
        EmployeeDTO FindEmployeeByDescription(string description, ServiceHeader serviceHeader, bool includeAuthorizedBranches = false);

        /// <summary>
        /// Determines whether [user two factor enabled] [the specified description].
        /// </summary>
        /// <param name="description">The description.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>true if two-factor authentication enabled for user</returns>
        [OperationContract]
        Task<bool> IsUserTextBasedTwoFactorEnabledAsync(string description, ServiceHeader serviceHeader);
    }
}
