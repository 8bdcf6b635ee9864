/*
 * Reads, creates, edits and deletes overdraft-protection records tied to customer accounts, and
 * adds history rows when a record is created or edited. Each public method opens its own DbContext
 * scope from the factory. Lookups use read-only scopes, changes use writable scopes, and entities
 * are projected to DTOs before they leave the service. Creation checks that the account has no
 * record yet, saves it, reloads it by id, and writes history in a later, separate scope. Editing
 * writes history only after the main save reports success.
 * FetchCustomerAccountAvailableOverdraftBalance fills AvailableOverdraftLimit on savings account
 * DTOs in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountOverdraftProtectionAgg;
using Domain.Seedwork;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.AccountsModule.Extensions;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public class CustomerAccountOverdraftProtectionAppService : ICustomerAccountOverdraftProtectionAppService
    {
        /// <summary>
        /// Every method creates and disposes its own scope from this factory. A history write
        /// therefore commits apart from the record change before it, and a failed history save does
        /// not undo that change.
        /// </summary>
        readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<CustomerAccountOverdraftProtection> _customerAccountOverdraftProtectionRepository;
        private readonly IRepository<CustomerAccountOverdraftProtectionHistory> _customerAccountOverdraftProtectionHistoryRepository;

        /// <summary>
        /// Each dependency is checked for null here and the parameter is named in the
        /// ArgumentNullException, so the methods below use the fields without further checks.
        /// </summary>
        public CustomerAccountOverdraftProtectionAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<CustomerAccountOverdraftProtection> customerAccountOverdraftProtectionRepository, IRepository<CustomerAccountOverdraftProtectionHistory> customerAccountOverdraftProtectionHistoryRepository)
        {
            if (dbContextScopeFactory == null)
            {
                throw new ArgumentNullException("dbContextScopeFactory");
            }
            if (customerAccountOverdraftProtectionRepository == null)
            {
                throw new ArgumentNullException("customerAccountOverdraftProtectionRepository");
            }
            if (customerAccountOverdraftProtectionHistoryRepository == null)
            {
                throw new ArgumentNullException("customerAccountOverdraftProtectionHistoryRepository");
            }

            _dbContextScopeFactory = dbContextScopeFactory;
            _customerAccountOverdraftProtectionRepository = customerAccountOverdraftProtectionRepository;
            _customerAccountOverdraftProtectionHistoryRepository = customerAccountOverdraftProtectionHistoryRepository;
        }

        #region Fetching Methods
        public CustomerAccountOverdraftProtectionDTO FindCustomerAccountOverdraftProtection(Guid customerAccountOverdraftProtectionId, ServiceHeader serviceHeader)
        {
            // An empty id returns null without opening a scope, and so does an id that matches no
            // stored record.
            if (customerAccountOverdraftProtectionId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    CustomerAccountOverdraftProtection existingCustomerAccountOverdraftProtection = _customerAccountOverdraftProtectionRepository.Get(customerAccountOverdraftProtectionId, serviceHeader);
                    if (existingCustomerAccountOverdraftProtection != null)
                    {
                        return existingCustomerAccountOverdraftProtection.ProjectedAs<CustomerAccountOverdraftProtectionDTO>();
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The text and customerFilter values go into the full-text specification, and paging is
        /// delegated to AllMatchingPaged. The result is null when the repository returns null.
        /// Otherwise ItemsCount is copied unchanged from the repository result, and only the page
        /// items are projected to DTOs.
        /// </summary>
        public PageCollectionInfo<CustomerAccountOverdraftProtectionDTO> FindCustomerAccountsOverdraftProtection(string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var customerAccountOverdraftProtectionSpecification = CustomerAccountOverdraftProtectionSpecifications.CustomerAccountOverdraftProtectionFullText(text, customerFilter);
                List<string> includes = new List<string>() { "SequentialId" };

                var customerAccountOverdraftProtectionPageCollection = _customerAccountOverdraftProtectionRepository.AllMatchingPaged(customerAccountOverdraftProtectionSpecification, pageIndex, pageSize, includes, true, serviceHeader);
                if (customerAccountOverdraftProtectionPageCollection != null)
                {
                    List<CustomerAccountOverdraftProtectionDTO> customerAccountOverdraftProtectionDTOCollection = customerAccountOverdraftProtectionPageCollection.PageCollection.ProjectedAsCollection<CustomerAccountOverdraftProtectionDTO>();
                    int totalRecords = customerAccountOverdraftProtectionPageCollection.ItemsCount;
                    return new PageCollectionInfo<CustomerAccountOverdraftProtectionDTO>()
                    {
                        PageCollection = customerAccountOverdraftProtectionDTOCollection,
                        ItemsCount = totalRecords
                    };
                }
                else
                {
                    return null;
                }
            }
        }
        #endregion

        #region Customer Account Overdraft Protection
        /// <summary>
        /// Returns null for a null DTO, an empty CustomerAccountId, or an account that already has
        /// a record. This keeps at most one record per account through this path. Only
        /// CustomerAccountId, OverdraftLimit and Remarks reach the factory, so any Id or
        /// RecordStatus on the incoming DTO is ignored.
        /// </summary>
        public CustomerAccountOverdraftProtectionDTO AddNewCustomerAccountOverdraftProtection(CustomerAccountOverdraftProtectionDTO customerAccountOverdraftProtectionDTO, ServiceHeader serviceHeader)
        {
            CustomerAccountOverdraftProtectionDTO newCustomerAccountOverdraftProtection = null;

            if (customerAccountOverdraftProtectionDTO != null && customerAccountOverdraftProtectionDTO.CustomerAccountId != Guid.Empty)
            {
                using (var scope = _dbContextScopeFactory.Create())
                {
                    var customerAccountOverdraftProtectionSpecification = CustomerAccountOverdraftProtectionSpecifications.CustomerAccountOverdraftProtectionWithCustomerAccountId(customerAccountOverdraftProtectionDTO.CustomerAccountId);
                    int countCustomerAccountOverdraftProtection = _customerAccountOverdraftProtectionRepository.AllMatchingCount(customerAccountOverdraftProtectionSpecification, serviceHeader);
                    if (countCustomerAccountOverdraftProtection == 0)
                    {
                        CustomerAccountOverdraftProtection customerAccountOverdraftProtectionToBeAdded = CustomerAccountOverdraftProtectionFactory.CreateCustomerAccountOverdraftProtection(customerAccountOverdraftProtectionDTO.CustomerAccountId, customerAccountOverdraftProtectionDTO.OverdraftLimit, customerAccountOverdraftProtectionDTO.Remarks);
                        _customerAccountOverdraftProtectionRepository.Add(customerAccountOverdraftProtectionToBeAdded, serviceHeader);
                        // A zero count from SaveChanges still counts as success, so the added
                        // entity is projected whenever the save does not return a negative value.
                        if (scope.SaveChanges(serviceHeader) >= 0)
                        {
                            newCustomerAccountOverdraftProtection = customerAccountOverdraftProtectionToBeAdded.ProjectedAs<CustomerAccountOverdraftProtectionDTO>();
                        }
                    }
                }
            }

            // The record is reloaded through the read-only lookup after the write scope is
            // disposed. The returned DTO and its history are therefore built from stored values,
            // not from the caller's input.
            if (newCustomerAccountOverdraftProtection != null && newCustomerAccountOverdraftProtection.Id != Guid.Empty)
            {
                newCustomerAccountOverdraftProtection = FindCustomerAccountOverdraftProtection(newCustomerAccountOverdraftProtection.Id, serviceHeader);
                if (newCustomerAccountOverdraftProtection != null)
                {
                    var customerAccountOverdraftProtectionHistoryCollection = newCustomerAccountOverdraftProtection.BuildHistory(newCustomerAccountOverdraftProtection.OverdraftLimit, newCustomerAccountOverdraftProtection.Remarks, newCustomerAccountOverdraftProtection.RecordStatus);
                    // The bool result of the history write is ignored. The new record stays saved
                    // and is returned even when no history row is written.
                    UpdateCustomerAccountOverdraftProtectionHistory(customerAccountOverdraftProtectionHistoryCollection, serviceHeader);
                }
            }

            return newCustomerAccountOverdraftProtection;
        }

        /// <summary>
        /// Only Remarks and RecordStatus change. OverdraftLimit on the DTO is never copied to the
        /// entity. The method returns false for a null DTO, an empty Id, or an Id that matches no
        /// record.
        /// </summary>
        public bool UpdateCustomerAccountOverdraftProtection(CustomerAccountOverdraftProtectionDTO customerAccountOverdraftProtectionDTO, ServiceHeader serviceHeader)
        {
            bool isUpdateSuccessful = false;
            List<CustomerAccountOverdraftProtectionHistoryDTO> customerAccountOverdraftProtectionHistoryCollection = null;

            if (customerAccountOverdraftProtectionDTO == null || customerAccountOverdraftProtectionDTO.Id == Guid.Empty) { return isUpdateSuccessful; }

            using (var scope = _dbContextScopeFactory.Create())
            {
                CustomerAccountOverdraftProtection customerAccountOverdraftProtection = _customerAccountOverdraftProtectionRepository.Get(customerAccountOverdraftProtectionDTO.Id, serviceHeader);
                if (customerAccountOverdraftProtection != null)
                {
                    customerAccountOverdraftProtection.Remarks = customerAccountOverdraftProtectionDTO.Remarks;
                    // The DTO value is narrowed to byte to fit the entity field.
                    customerAccountOverdraftProtection.RecordStatus = (byte)customerAccountOverdraftProtectionDTO.RecordStatus;

                    // SaveChanges runs only when the record was found; a count of zero still
                    // counts as success.
                    isUpdateSuccessful = scope.SaveChanges(serviceHeader) >= 0;

                    // History takes Remarks and RecordStatus from the caller's DTO and the
                    // OverdraftLimit from the stored record.
                    customerAccountOverdraftProtectionHistoryCollection = customerAccountOverdraftProtectionDTO.BuildHistory(customerAccountOverdraftProtection.OverdraftLimit, customerAccountOverdraftProtectionDTO.Remarks, customerAccountOverdraftProtectionDTO.RecordStatus);
                }
            }

            // History is saved in a new scope only after the update scope is disposed. Its outcome
            // does not change the value this method returns.
            if (isUpdateSuccessful)
            {
                UpdateCustomerAccountOverdraftProtectionHistory(customerAccountOverdraftProtectionHistoryCollection, serviceHeader);
            }

            return isUpdateSuccessful;
        }

        /// <summary>
        /// Deletes the record and writes no history row. A record that is not found still reaches
        /// SaveChanges, and a zero count returns true. A caller therefore cannot tell a missing
        /// record from a deleted one by the result.
        /// </summary>
        public bool RemoveCustomerAccountOverdraftProtection(CustomerAccountOverdraftProtectionDTO customerAccountOverdraftProtectionDTO, ServiceHeader serviceHeader)
        {
            bool isRemoveSuccessful = false;

            if (customerAccountOverdraftProtectionDTO == null || customerAccountOverdraftProtectionDTO.Id == Guid.Empty) { return isRemoveSuccessful; }

            using (var scope = _dbContextScopeFactory.Create())
            {
                CustomerAccountOverdraftProtection customerAccountOverdraftProtection = _customerAccountOverdraftProtectionRepository.Get(customerAccountOverdraftProtectionDTO.Id, serviceHeader);
                if (customerAccountOverdraftProtection != null)
                {
                    _customerAccountOverdraftProtectionRepository.Remove(customerAccountOverdraftProtection, serviceHeader);
                }
                
                isRemoveSuccessful = scope.SaveChanges(serviceHeader) >= 0;
            }

            return isRemoveSuccessful;
        }
        #endregion

        /// <summary>
        /// A null or empty list does nothing, and the list is changed in place. Only accounts whose
        /// product code equals ProductCode.Savings are looked up, each with its own read-only
        /// scope. An account with no matching record, or with a RecordStatus other than 2, keeps
        /// whatever AvailableOverdraftLimit it already had.
        /// </summary>
        public void FetchCustomerAccountAvailableOverdraftBalance(List<CustomerAccountDTO> customerAccounts, ServiceHeader serviceHeader)
        {
            if (customerAccounts != null && customerAccounts.Any())
            {
                customerAccounts.ForEach(customerAccount =>
                {
                    if (customerAccount.CustomerAccountTypeProductCode == (int)ProductCode.Savings)
                    {
                        var customerAccountOverdraftProtection = FindCustomerAccountOverdraftProtection(customerAccount, serviceHeader);
                        if (customerAccountOverdraftProtection != null && customerAccountOverdraftProtection.RecordStatus == 2)
                        {
                            // The limit is capped by the product maximum. For example, a record
                            // limit of 5000 and a product maximum of 3000 give 3000, while a
                            // record limit of 2000 gives 2000.
                            customerAccount.AvailableOverdraftLimit = Math.Min(customerAccountOverdraftProtection.OverdraftLimit, customerAccount.CustomerAccountTypeTargetProductMaximumOverdraftLimit);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Searches by the account DTO's Id and returns a DTO only when exactly one record matches.
        /// Zero matches or more than one match both return null, so duplicate records for one
        /// account give that account no overdraft balance in the fetch above.
        /// </summary>
        private CustomerAccountOverdraftProtectionDTO FindCustomerAccountOverdraftProtection(CustomerAccountDTO customerAccountDTO, ServiceHeader serviceHeader)
        {
            CustomerAccountOverdraftProtectionDTO customerAccountOverdraftProtectionDTO = null;

            if (customerAccountDTO != null)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var customerAccountOverdraftProtectionSpecification = CustomerAccountOverdraftProtectionSpecifications.CustomerAccountOverdraftProtectionWithCustomerAccountId(customerAccountDTO.Id);
                    var customerAccountOverdraftProtectionCollection = _customerAccountOverdraftProtectionRepository.AllMatching(customerAccountOverdraftProtectionSpecification, serviceHeader);

                    if (customerAccountOverdraftProtectionCollection != null && customerAccountOverdraftProtectionCollection.Any() && customerAccountOverdraftProtectionCollection.Count() == 1)
                    {
                        var customerAccountOverdraftProtection = customerAccountOverdraftProtectionCollection.SingleOrDefault();
                        if (customerAccountOverdraftProtection != null)
                        {
                            customerAccountOverdraftProtectionDTO = customerAccountOverdraftProtection.ProjectedAs<CustomerAccountOverdraftProtectionDTO>();
                        }
                    }
                }
            }

            return customerAccountOverdraftProtectionDTO;
        }

        /// <summary>
        /// Turns each history DTO into an entity through the factory, then sets RecordStatus on the
        /// entity, because the factory call does not take it. All rows are saved in one
        /// SaveChanges. A null or empty list returns false without opening a scope.
        /// </summary>
        private bool UpdateCustomerAccountOverdraftProtectionHistory(List<CustomerAccountOverdraftProtectionHistoryDTO> customerAccountOverdraftProtectionHistoryCollection, ServiceHeader serviceHeader)
        {
            bool isUpdateSuccessful = false;

            if (customerAccountOverdraftProtectionHistoryCollection != null && customerAccountOverdraftProtectionHistoryCollection.Any())
            {
                using (var scope = _dbContextScopeFactory.Create())
                {
                    foreach (var customerAccountOverdraftProtectionHistory in customerAccountOverdraftProtectionHistoryCollection)
                    {
                        var customerAccountOverdraftProtectionHistoryToBeAdded = CustomerAccountOverdraftProtectionHistoryFactory.CreateCustomerAccountOverdraftProtectionHistory(customerAccountOverdraftProtectionHistory.CustomerAccountOverdraftProtectionId, customerAccountOverdraftProtectionHistory.OverdraftLimit, customerAccountOverdraftProtectionHistory.Remarks, serviceHeader);
                        customerAccountOverdraftProtectionHistoryToBeAdded.RecordStatus = (byte)customerAccountOverdraftProtectionHistory.RecordStatus;
                        _customerAccountOverdraftProtectionHistoryRepository.Add(customerAccountOverdraftProtectionHistoryToBeAdded, serviceHeader);
                    }

                    // Unlike the other saves, this check uses a strict greater-than, so the method
                    // returns true only when SaveChanges reports at least one change.
                    isUpdateSuccessful = scope.SaveChanges(serviceHeader) > 0;
                }
            }

            return isUpdateSuccessful;
        }
    }
}
