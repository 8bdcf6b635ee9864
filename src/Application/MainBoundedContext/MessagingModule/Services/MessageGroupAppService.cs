/*
 * Creates and updates message groups and their target lists, answers group queries, finds the
 * customers a group reaches, and parses an uploaded CSV of payroll numbers into matched and
 * mismatched customers for voice or e-mail alerts. Write methods open a scope from the injected
 * factory, change entities through repositories and then call the scope's SaveChanges. Read
 * methods use read-only scopes. The overloads that take a target list first save the group in its
 * own scope and then hand the target list to UpdateMessageGroupTargets, which opens a second
 * scope. FindCustomersByMessageGroupId builds on FindMessageGroup and FindMessageGroupTargets, and
 * in the role case it also sets the process-wide profile application name under a lock.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.DirectoryServices;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Web.Profile;
using System.Web.Security;
//
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Application.MainBoundedContext.DTO.MessagingModule;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.Services;
using Application.Seedwork;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeAgg;
using Domain.MainBoundedContext.MessagingModule.Aggregates.MessageGroupAgg;
using Domain.MainBoundedContext.MessagingModule.Aggregates.MessageGroupTargetAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
//
namespace Application.MainBoundedContext.MessagingModule.Services
{
    /// <summary>
    /// Provides a wrapper facade for all services for the 
    /// MessageGroup module.
    /// </summary>
    public class MessageGroupAppService : IMessageGroupAppService
    {
        /// <summary>
        /// Every method here opens its own scope from this factory: Create for writes and
        /// CreateReadOnly for queries. Changes reach the store through that scope's SaveChanges.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        /// <summary>
        /// Group repository. In this class, every Add or Merge through it is followed by
        /// SaveChanges on the enclosing scope.
        /// </summary>
        private readonly IRepository<MessageGroup> _messageGroupRepository;
        /// <summary>
        /// Target rows link a group id to a text TargetIdentifier. How that text is read depends on
        /// the group's Target: a role name for role groups, or a GUID for region and person groups.
        /// </summary>
        private readonly IRepository<MessageGroupTarget> _messageGroupTargetRepository;
        /// <summary>
        /// Used only by FindCustomersByMessageGroupId, for paged customer queries built from
        /// specifications.
        /// </summary>
        private readonly IRepository<Customer> _customerRepository;
        /// <summary>
        /// Used only in the role case, to turn a user's profile EmployeeId into an employee summary
        /// and its CustomerId.
        /// </summary>
        private readonly IRepository<Employee> _employeeRepository;
        /// <summary>
        /// Settings are fetched per call through GetServiceBrokerSettings(serviceHeader). They
        /// supply the SQL text search mode for customer queries and the upload directory for CSV
        /// imports.
        /// </summary>
        private readonly IServiceBrokerConfigOptions _serviceBrokerConfigOptions;
        /// <summary>
        /// Used only by the CSV import, to look up customers by payroll number.
        /// </summary>
        private readonly ISqlCommandAppService _sqlCommandAppService;
        /// <summary>
        /// Initializes a new instance of the <see cref="MessageGroupAppService" /> class.
        /// </summary>
        /// <param name="dbContextScopeFactory">The db context scope factory.</param>
        /// <param name="messageGroupRepository">The message group repository.</param>
        /// <param name="messageGroupTargetRepository">The message group target repository.</param>
        /// <param name="customerRepository">The customer repository.</param>
        /// <param name="employeeRepository">The employee repository.</param>
        /// <param name="serviceBrokerConfigOptions">The service broker config options.</param>
        /// <param name="sqlCommandAppService">The SQL command application service.</param>
        /// <exception cref="ArgumentNullException">Thrown if any argument is null.</exception>
        public MessageGroupAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<MessageGroup> messageGroupRepository,
            IRepository<MessageGroupTarget> messageGroupTargetRepository, IRepository<Customer> customerRepository,
            IRepository<Employee> employeeRepository, IServiceBrokerConfigOptions serviceBrokerConfigOptions,
            ISqlCommandAppService sqlCommandAppService)
        {
            // All seven dependencies are checked here, so the methods below use the fields without
            // null checks. Each exception names the parameter that was null.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (messageGroupRepository == null)
                throw new ArgumentNullException("messageGroupRepository");

            if (messageGroupTargetRepository == null)
                throw new ArgumentNullException("messageGroupTargetRepository");

            if (customerRepository == null)
                throw new ArgumentNullException("customerRepository");

            if (employeeRepository == null)
                throw new ArgumentNullException("employeeRepository");

            if (serviceBrokerConfigOptions == null)
                throw new ArgumentNullException("serviceBrokerConfigOptions");

            if (sqlCommandAppService == null)
                throw new ArgumentNullException("sqlCommandAppService");
            //
            _dbContextScopeFactory = dbContextScopeFactory;
            _messageGroupRepository = messageGroupRepository;
            _messageGroupTargetRepository = messageGroupTargetRepository;
            _customerRepository = customerRepository;
            _employeeRepository = employeeRepository;
            _serviceBrokerConfigOptions = serviceBrokerConfigOptions;
            _sqlCommandAppService = sqlCommandAppService;
        }
        /// <summary>
        /// Adds the new message group.
        /// </summary>
        /// <param name="messageGroupDTO">The message group dto.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public MessageGroupDTO AddNewMessageGroup(MessageGroupDTO messageGroupDTO, ServiceHeader serviceHeader)
        {
            // A null DTO returns null without opening a scope. The factory receives only the
            // description, target and membership status, so any Id already on the DTO is not
            // passed on.
            if (messageGroupDTO != null)
                using (var contextScope = _dbContextScopeFactory.Create())
                {
                    #region MessageGroup.CREATE Message (Case SOLID)...
                    MessageGroup messageGroup = MessageGroupFactory.CreateMessageGroup(
                        messageGroupDTO.Description,
                        messageGroupDTO.Target,
                        messageGroupDTO.MembershipStatus
                    );
                    #endregion
                    _messageGroupRepository.Add(messageGroup, serviceHeader);
                    // The group is saved before it is projected. The overload below reads the Id
                    // of the returned DTO to attach targets to the new group.
                    contextScope.SaveChanges(serviceHeader);
                    return messageGroup.ProjectedAs<MessageGroupDTO>();
                }
            return null;
        }
        /// <summary>
        /// Adds the new message group.
        /// </summary>
        /// <param name="messageGroupDTO">The message group dto.</param>
        /// <param name="messageGroupTargets">The message group targets.</param>
        /// <param name="honorDeletes">if set to <c>true</c> [honor deletes].</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public bool AddNewMessageGroup(MessageGroupDTO messageGroupDTO, List<MessageGroupTargetDTO> messageGroupTargets, bool honorDeletes, ServiceHeader serviceHeader)
        {
            // The group and its targets are written in two separate scopes. The group is saved
            // first, so a failure while writing targets leaves the group in place. The result of
            // UpdateMessageGroupTargets is ignored, so true only means the group was created.
            MessageGroupDTO newMessageGroup =
                AddNewMessageGroup(
                    messageGroupDTO,
                    serviceHeader
                );
            if (newMessageGroup != null)
            {
                #region Update message group targets...
                // A null or empty list skips the target step. Because the group is new, an empty
                // list has nothing to remove anyway.
                if (messageGroupTargets != null && messageGroupTargets.Any())
                    UpdateMessageGroupTargets(
                        newMessageGroup.Id,
                        messageGroupTargets,
                        honorDeletes,
                        serviceHeader
                    );
                #endregion
            }
            return (newMessageGroup != null);
        }
        /// <summary>
        /// Updates the message group.
        /// </summary>
        /// <param name="messageGroupDTO">The message group dto.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public bool UpdateMessageGroup(MessageGroupDTO messageGroupDTO, ServiceHeader serviceHeader)
        {
            // A null DTO or an empty Id returns false without a query. A group that is not found
            // also returns false.
            if (messageGroupDTO != null && messageGroupDTO.Id != Guid.Empty)
                using (var contextScope = _dbContextScopeFactory.Create())
                {
                    MessageGroup currentMessageGroup = _messageGroupRepository.Get(messageGroupDTO.Id, serviceHeader);
                    if (currentMessageGroup != null)
                    {
                        #region Data maintenance...
                        // sample implementation of the CREATE statement in the Update method
                        MessageGroup updatedMessageGroup = MessageGroupFactory.CreateMessageGroup(
                            messageGroupDTO.Description,
                            messageGroupDTO.Target,
                            messageGroupDTO.MembershipStatus
                        );
                        #endregion
                        // Merge receives the stored entity and a freshly built one that carries
                        // the submitted description, target and membership status. The DTO's Id
                        // only selects the stored row and is not given to the factory.
                        _messageGroupRepository.Merge(currentMessageGroup, updatedMessageGroup, serviceHeader);
                        // A found group reports true even when the submitted values change no
                        // row, so an unchanged group still counts as updated.
                        return (contextScope.SaveChanges(serviceHeader) >= 0);
                    }
                }
            return false;
        }
        /// <summary>
        /// Updates the message group.
        /// </summary>
        /// <param name="messageGroupDTO">The message group dto.</param>
        /// <param name="messageGroupTargets">The message group targets.</param>
        /// <param name="honorDeletes">if set to <c>true</c> [honor deletes].</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public bool UpdateMessageGroup(MessageGroupDTO messageGroupDTO, List<MessageGroupTargetDTO> messageGroupTargets, bool honorDeletes, ServiceHeader serviceHeader)
        {
            // Targets are updated whenever the group was found, also when its own values are
            // unchanged.
            bool updated = UpdateMessageGroup(messageGroupDTO, serviceHeader);
            if (updated)
            {
                #region Update message group targets...
                // Unlike the add overload, an empty but non-null list is passed on here. With
                // honorDeletes set, an empty list therefore removes every existing target, while
                // null leaves the targets untouched. The DTO cannot be null at this point, because
                // UpdateMessageGroup returns false for null.
                if (messageGroupTargets != null)
                    UpdateMessageGroupTargets(
                        messageGroupDTO.Id,
                        messageGroupTargets,
                        honorDeletes,
                        serviceHeader
                    );
                #endregion
            }
            return updated;
        }
        /// <summary>
        /// Updates the message group targets.
        /// </summary>
        /// <param name="messageGroupId">The message group id.</param>
        /// <param name="messageGroupTargets">The message group targets.</param>
        /// <param name="honorDeletes">if set to <c>true</c> [honor deletes].</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public bool UpdateMessageGroupTargets(Guid messageGroupId, List<MessageGroupTargetDTO> messageGroupTargets, bool honorDeletes, ServiceHeader serviceHeader)
        {
            // Reconciles the stored targets with the proposed list. Proposed items that have no
            // stored match are added, and stored items that have no proposed match are removed,
            // but only when honorDeletes is set. Everything is saved in one scope.
            using (var contextScope = _dbContextScopeFactory.Create())
            {
                // FindMessageGroupTargets opens a read-only scope inside this one. It returns null
                // when the group has no targets, and that null selects the else branch below.
                var existingMessageGroupTargets = FindMessageGroupTargets(messageGroupId, serviceHeader);
                if (existingMessageGroupTargets != null && existingMessageGroupTargets.Any())
                {
                    IEnumerable<MessageGroupTargetDTO> current = (existingMessageGroupTargets ?? new List<MessageGroupTargetDTO>()).Select(c => c);
                    IEnumerable<MessageGroupTargetDTO> proposed = (messageGroupTargets ?? new List<MessageGroupTargetDTO>()).Select(c => c);
                    // Intersect and Except judge equality with the comparer and return distinct
                    // elements, so duplicates in the proposed list collapse to one. Example:
                    // current {A, B} and proposed {B, C, C} give same {B}, add {C} and delete {A}.
                    IEnumerable<MessageGroupTargetDTO> same = current.Intersect(proposed, new MessageGroupTargetDTOEqualityComparer());
                    IEnumerable<MessageGroupTargetDTO> add = proposed.Except(same, new MessageGroupTargetDTOEqualityComparer());
                    IEnumerable<MessageGroupTargetDTO> delete = current.Except(same, new MessageGroupTargetDTOEqualityComparer());
                    foreach (MessageGroupTargetDTO additem in add)
                    {
                        // Each new row is built from the group id and the identifier only. The
                        // proposed DTO's own Id is not used.
                        MessageGroupTarget newMessageGroupTarget = MessageGroupTargetFactory.CreateMessageGroupTarget(messageGroupId, additem.TargetIdentifier);
                        _messageGroupTargetRepository.Add(newMessageGroupTarget, serviceHeader);
                    }
                    // Without honorDeletes, targets that are no longer proposed stay. In the
                    // example above, A remains and the group ends with A, B and C.
                    if (honorDeletes)
                    {
                        foreach (MessageGroupTargetDTO deleteitem in delete)
                        {
                            // Removal looks up the Id of the stored DTO, which came from the
                            // store. A row that is already gone is skipped.
                            MessageGroupTarget existingMessageGroupTarget = _messageGroupTargetRepository.Get(deleteitem.Id, serviceHeader);
                            if (existingMessageGroupTarget != null) _messageGroupTargetRepository.Remove(existingMessageGroupTarget, serviceHeader);
                        }
                    }
                }
                else
                {
                    // When the group has no stored targets, every proposed item is added as given,
                    // with no removal of duplicates, and honorDeletes has nothing to act on. Both
                    // callers in this class reach this point with a non-null list.
                    foreach (MessageGroupTargetDTO item in messageGroupTargets)
                    {
                        MessageGroupTarget newMessageGroupTarget = MessageGroupTargetFactory.CreateMessageGroupTarget(messageGroupId, item.TargetIdentifier);
                        _messageGroupTargetRepository.Add(newMessageGroupTarget, serviceHeader);
                    }
                }
                // Returns true for any non-negative SaveChanges result, so a call that changes
                // nothing still reports success.
                return (contextScope.SaveChanges(serviceHeader) >= 0);
            }
        }
        /// <summary>
        /// Finds the message groups.
        /// </summary>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public List<MessageGroupDTO> FindMessageGroups(ServiceHeader serviceHeader)
        {
            // Returns null rather than an empty list when no group exists.
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var messageGroups = _messageGroupRepository.GetAll(serviceHeader);
                if (messageGroups != null && messageGroups.Any())
                    return messageGroups.ProjectedAsCollection<MessageGroupDTO>();
                return null;
            }
        }
        /// <summary>
        /// Finds the message groups using the pageIndex, pageSize and serviceHeader.
        /// </summary>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public PageCollectionInfo<MessageGroupDTO> FindMessageGroups(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                #region Find page collection...
                // Uses the default specification and orders by SequentialId. pageIndex and
                // pageSize go to the repository unchanged, so their base and limits are decided
                // there.
                ISpecification<MessageGroup> spec =
                    MessageGroupSpecifications.DefaultSpec();
                List<string> orderByProperties =
                    new List<string> {"SequentialId"};
                var pagedMessageGroups =
                    _messageGroupRepository.AllMatchingPaged(
                        spec,
                        pageIndex,
                        pageSize,
                        orderByProperties,
                        true,
                        serviceHeader
                    );
                #endregion
                if (pagedMessageGroups != null)
                {
                    var pagedMessageGroupsDTO = pagedMessageGroups.PageCollection.ProjectedAsCollection<MessageGroupDTO>();
                    var itemsCount = pagedMessageGroups.ItemsCount;
                    // ItemsCount is copied from the repository result next to the projected page.
                    // A null repository result gives null rather than an empty page.
                    return new PageCollectionInfo<MessageGroupDTO>
                    {
                        PageCollection = pagedMessageGroupsDTO,
                        ItemsCount = itemsCount
                    };
                }
                return null;
            }
        }
        /// <summary>
        /// Finds the message groups using the text search, pageIndex, pageSize and the serviceHeader.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public PageCollectionInfo<MessageGroupDTO> FindMessageGroups(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                #region Find page collection...
                // Pages the same way as the overload above, but filters with the full-text
                // specification built from text. Which fields it searches is set in
                // MessageGroupSpecifications.
                ISpecification<MessageGroup> spec =
                    MessageGroupSpecifications.MessageGroupFullText(text);
                List<string> orderByProperties =
                    new List<string> {"SequentialId"};
                var pagedMessageGroups =
                    _messageGroupRepository.AllMatchingPaged(
                        spec,
                        pageIndex,
                        pageSize,
                        orderByProperties,
                        true,
                        serviceHeader
                    );
                #endregion
                if (pagedMessageGroups != null)
                {
                    var pagedMessageGroupsDTO = pagedMessageGroups.PageCollection.ProjectedAsCollection<MessageGroupDTO>();
                    var itemsCount = pagedMessageGroups.ItemsCount;
                    return new PageCollectionInfo<MessageGroupDTO>
                    {
                        PageCollection = pagedMessageGroupsDTO,
                        ItemsCount = itemsCount
                    };
                }
                return null;
            }
        }
        /// <summary>
        /// Finds the message group.
        /// </summary>
        /// <param name="messageGroupId">The message group id.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public MessageGroupDTO FindMessageGroup(Guid messageGroupId, ServiceHeader serviceHeader)
        {
            // Guid.Empty returns null without opening a scope. A group that is not found also
            // gives null.
            if (messageGroupId != Guid.Empty)
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    MessageGroup messageGroup = _messageGroupRepository.Get(messageGroupId, serviceHeader);
                    if (messageGroup != null)
                        return messageGroup.ProjectedAs<MessageGroupDTO>();
                    return null;
                }
            return null;
        }
        /// <summary>
        /// Finds the message group targets.
        /// </summary>
        /// <param name="messageGroupId">The message group id.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public List<MessageGroupTargetDTO> FindMessageGroupTargets(Guid messageGroupId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Returns null rather than an empty list when the group has no targets.
                // UpdateMessageGroupTargets and FindCustomersByMessageGroupId both branch on that
                // null.
                ISpecification<MessageGroupTarget> spec = MessageGroupTargetSpecifications.MessageGroupTargetWithMessageGroupId(messageGroupId);
                var messageGroupTargets = _messageGroupTargetRepository.AllMatching(spec, serviceHeader);
                if (messageGroupTargets != null && messageGroupTargets.Any())
                    return messageGroupTargets.ProjectedAsCollection<MessageGroupTargetDTO>();
                return null;
            }
        }
        /// <summary>
        /// Finds customers by message group id.
        /// </summary>
        /// <param name="messageGroupId">The message group id.</param>
        /// <param name="text">The search text.</param>
        /// <param name="customerFilter">The customer filter.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public PageCollectionInfo<CustomerDTO> FindCustomersByMessageGroupId(Guid messageGroupId, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            // Stays null if the group is missing, if it has no targets, if the region or person
            // cases find no usable identifier, or if the target value matches no case.
            PageCollectionInfo<CustomerDTO> pageCollectionInfo = null;
            // The group and its targets are read in their own read-only scopes, before the scope
            // opened below.
            var messageGroup = FindMessageGroup(messageGroupId, serviceHeader);
            if (messageGroup != null)
            {
                var messageGroupTargets = FindMessageGroupTargets(messageGroupId, serviceHeader);
                if (messageGroupTargets != null && messageGroupTargets.Any())
                {
                    using (_dbContextScopeFactory.CreateReadOnly())
                    {
                        var orderByProperties = new List<string> { "SequentialId" };
                        // The numeric Target decides how identifiers are read. Role resolves role
                        // names through users and employees to customer ids. Region treats the
                        // GUIDs as employer ids. Person treats the GUIDs as customer ids. Any
                        // other value leaves the result null.
                        switch ((MessageTarget)messageGroup.Target)
                        {
                            case MessageTarget.Role:
                                // A user who belongs to several target roles is added once per
                                // role, so this list can hold repeated customer ids.
                                List<Guid> roleMessageTargetList = new List<Guid>();
                                #region Look through message targets and hook identifiers up to the GUID employee id that exist in the web security database... 
                                // look through message targets and hook identifiers up to the employee that exist within the web security database...
                                foreach (var messageGroupTarget in messageGroupTargets)
                                    // role...
                                    foreach (var userName in Roles.GetUsersInRole(messageGroupTarget.TargetIdentifier))
                                    {
                                        // The profile application name is set per request from the
                                        // service header, so the profile is read from that
                                        // application domain. The assignment is process-wide state
                                        // shared by concurrent calls, so it is made and the profile
                                        // read under one lock on the shared provider.
                                        // The "EmployeeId" profile property must hold a GUID
                                        // string. Guid.Parse throws if it is missing or malformed,
                                        // and the whole lookup then fails, not just that user.
                                        object employeeId;
                                        lock (ProfileManager.Provider)
                                        {
                                            ProfileManager.ApplicationName = string.Format("/{0}", serviceHeader.ApplicationDomainName);
                                            var profile = ProfileBase.Create(userName);
                                            employeeId = profile["EmployeeId"];
                                        }
                                        // Users whose employee record is not found are skipped.
                                        // The role case then searches customers by the collected
                                        // CustomerId values, using the same specification as the
                                        // person case.
                                        var employee = _employeeRepository.Get<EmployeeSummaryDTO>(Guid.Parse(employeeId.ToString()), serviceHeader);
                                        if (employee != null) roleMessageTargetList.Add(employee.CustomerId);
                                    }
                                #endregion
                                {
                                    // Unlike the region and person cases, this query runs even
                                    // when no customer id was collected. What the specification
                                    // matches for an empty id array is decided in
                                    // CustomerSpecifications.
                                    ISpecification<Customer> roleCustomerSpec = CustomerSpecifications.CustomersWithMembershipStatusAndIds(
                                        messageGroup.MembershipStatus,
                                        text,
                                        customerFilter,
                                        _serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).SqlTextSearchMode,
                                        roleMessageTargetList.ToArray()
                                    );
                                    pageCollectionInfo = _customerRepository.AllMatchingPaged<CustomerDTO>(
                                        roleCustomerSpec,
                                        pageIndex,
                                        pageSize,
                                        orderByProperties,
                                        true,
                                        serviceHeader
                                    );
                                }
                                break;
                            case MessageTarget.Region:
                                List<Guid> regionMessageTargetList = new List<Guid>();
                                foreach (var messageGroupTarget in messageGroupTargets)
                                {
                                    Guid identifier;
                                    // Identifiers that are not GUIDs are skipped silently. If none
                                    // parse, no query runs and the result stays null.
                                    if (Guid.TryParse(messageGroupTarget.TargetIdentifier, out identifier))
                                        regionMessageTargetList.Add(identifier);
                                }
                                if (regionMessageTargetList.Any())
                                {
                                    // The region GUIDs are passed as employer ids, so customers
                                    // are matched by their employer and not by their own id.
                                    ISpecification<Customer> regionCustomerSpec = CustomerSpecifications.CustomersWithMembershipStatusAndEmployerIds(
                                        messageGroup.MembershipStatus,
                                        text,
                                        customerFilter,
                                        _serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).SqlTextSearchMode,
                                        regionMessageTargetList.ToArray()
                                    );
                                    pageCollectionInfo = _customerRepository.AllMatchingPaged<CustomerDTO>(
                                        regionCustomerSpec,
                                        pageIndex,
                                        pageSize,
                                        orderByProperties,
                                        true,
                                        serviceHeader
                                    );
                                }
                                break;
                            case MessageTarget.Person:
                                List<Guid> customerMessageTargetList = new List<Guid>();
                                foreach (var messageGroupTarget in messageGroupTargets)
                                {
                                    Guid identifier;
                                    // As in the region case, identifiers that are not GUIDs are
                                    // dropped, and an empty list means no query.
                                    if (Guid.TryParse(messageGroupTarget.TargetIdentifier, out identifier))
                                        customerMessageTargetList.Add(identifier);
                                }
                                if (customerMessageTargetList.Any())
                                {
                                    // The person GUIDs are customer ids, passed to the same
                                    // specification the role case uses.
                                    ISpecification<Customer> customerSpec = CustomerSpecifications.CustomersWithMembershipStatusAndIds(
                                        messageGroup.MembershipStatus,
                                        text,
                                        customerFilter,
                                        _serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).SqlTextSearchMode,
                                        customerMessageTargetList.ToArray()
                                    );
                                    pageCollectionInfo = _customerRepository.AllMatchingPaged<CustomerDTO>(
                                        customerSpec,
                                        pageIndex,
                                        pageSize,
                                        orderByProperties,
                                        true,
                                        serviceHeader
                                    );
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            return pageCollectionInfo;
        }
        /// <summary>
        /// Parses the quick alert import.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="messageCategory">The message category.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public BatchImportParseInfo ParseQuickAlertImport(string fileName, int messageCategory, ServiceHeader serviceHeader)
        {
            BatchImportParseInfo parseInfo = null;
            var fileUploadDirectory = _serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).FileUploadDirectory;
            if (!string.IsNullOrWhiteSpace(fileUploadDirectory) && !string.IsNullOrWhiteSpace(fileName))
            {
                string baseDirectory = Path.GetFullPath(fileUploadDirectory);
                if (!baseDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    baseDirectory += Path.DirectorySeparatorChar;
                string fullFileName = Path.GetFullPath(Path.Combine(baseDirectory, fileName));
                if (fullFileName.StartsWith(baseDirectory, StringComparison.OrdinalIgnoreCase) && File.Exists(fullFileName))
                {
                    List<BatchImportEntryWrapper> batchImportEntries = new List<BatchImportEntryWrapper>();
                    // 1. load file specified (use KBCSV reader - expect that the first row is a header).
                    using (StreamReader streamReader = new StreamReader(fullFileName))
                    using (Kent.Boogaart.KBCsv.CsvReader csvReader = new Kent.Boogaart.KBCsv.CsvReader(streamReader))
                    {
                        // The first row is consumed as the header, and its contents are not
                        // checked.
                        csvReader.ReadHeaderRecord();
                        while (csvReader.HasMoreRecords)
                        {
                            Kent.Boogaart.KBCsv.DataRecord dataRecord = csvReader.ReadDataRecord();
                            // Only rows with exactly three fields are kept. Other rows are dropped
                            // without a remark and are not counted below. Column1 holds the
                            // payroll number, and Column2 and Column3 are carried along but not
                            // read here.
                            if (dataRecord.Count == 3)
                            {
                                BatchImportEntryWrapper item = new BatchImportEntryWrapper();
                                item.Column1 = dataRecord[0];
                                item.Column2 = dataRecord[1];
                                item.Column3 = dataRecord[2];
                                batchImportEntries.Add(item);
                            }
                        }
                    }
                    // 2. find matching customers...
                    if (batchImportEntries.Any())
                    {
                        // parseInfo is created only when at least one row was kept. An existing
                        // file with no three-field rows still returns null.
                        parseInfo = new BatchImportParseInfo
                        {
                            MatchedCollection4 = new List<CustomerDTO>(),
                            MismatchedCollection = new List<BatchImportEntryWrapper>()
                        };
                        // count is the zero-based index of a kept entry and is used in remarks. It
                        // increases once per entry after that entry is processed, so the third
                        // kept row is reported as Record #2.
                        int count = 0;
                        batchImportEntries.ForEach(item =>
                        {
                            // One payroll number can match several customers, and each one is
                            // checked on its own.
                            List<CustomerDTO> customers = _sqlCommandAppService.FindCustomersByPayrollNumber(item.Column1, serviceHeader);
                            if (customers != null && customers.Any())
                            {
                                foreach (CustomerDTO customer in customers)
                                {
                                    // Only the voice and e-mail categories sort customers. For any
                                    // other category, matched customers go into neither
                                    // collection, and the only mismatches are payroll numbers with
                                    // no customer.
                                    if (messageCategory == (int)MessageCategory.VoiceNotification)
                                    {
                                        // A null mobile line becomes an empty string, which fails
                                        // the pattern, so that customer is recorded as a mismatch.
                                        // The pattern is anchored, so the whole trimmed value must
                                        // match.
                                        string mobileLine = (customer.AddressMobileLine ?? string.Empty).Trim();
                                        if (System.Text.RegularExpressions.Regex.IsMatch(mobileLine, @"^\+(?:[0-9]â?){6,14}[0-9]$"))
                                        {
                                            // The matched list is kept unique by customer Id
                                            // across all entries, so a customer reached through
                                            // two rows appears once.
                                            if (!parseInfo.MatchedCollection4.Any(x => x.Id == customer.Id))
                                                parseInfo.MatchedCollection4.Add(customer);
                                        }
                                        else
                                        {
                                            item.Remarks = string.Format("Record #{0} - invalid mobile line '{1}'.", count, customer.AddressMobileLine);
                                            parseInfo.MismatchedCollection.Add(item);
                                        }
                                    }
                                    else if (messageCategory == (int)MessageCategory.EmailNotification)
                                    {
                                        string email = (customer.AddressEmail ?? string.Empty).Trim();
                                        // The e-mail pattern has no anchors, so a value passes
                                        // when any part of the trimmed text matches.
                                        if (System.Text.RegularExpressions.Regex.IsMatch(email, @"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*"))
                                        {
                                            if (!parseInfo.MatchedCollection4.Any(x => x.Id == customer.Id))
                                                parseInfo.MatchedCollection4.Add(customer);
                                        }
                                        else
                                        {
                                            item.Remarks = string.Format("Record #{0} - invalid e-mail address '{1}'.", count, customer.AddressEmail);
                                            parseInfo.MismatchedCollection.Add(item);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // When no customer is found, the remark quotes the payroll number
                                // from the first column.
                                item.Remarks = string.Format("Record #{0} - no match for customer by payroll number '{1}'.", count, item.Column1);
                                parseInfo.MismatchedCollection.Add(item);
                            }
                            count++;
                        });
                    }
                }
            }
            // Returns null when the settings directory or the file name is blank, when the path
            // falls outside the upload directory, when the file is missing, or when no three-field
            // row was read.
            return parseInfo;
        }
    }
}
