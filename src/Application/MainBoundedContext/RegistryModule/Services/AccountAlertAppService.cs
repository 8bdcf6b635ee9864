/*
 * Reads and writes a customer's account alerts through a repository, mapping between domain
 * entities and AccountAlertDTO objects. Each write method opens a scope from the factory, stages
 * repository changes and commits them with SaveChanges. Each read opens a read-only scope and
 * projects its results to DTOs. New entities are built through AccountAlertFactory from DTO
 * fields. UpsertAccountAlert and UpdateAccountAlertCollection call the find methods first to
 * decide whether to add, update or remove, and FindCachedAccountAlertCollection wraps the typed
 * lookup in the app cache.
 */
using Domain.Seedwork;
using System;
using System.Collections.Generic;
using System.Linq;
using LazyCache;
using Valrezo.EntityFramework.Interfaces;
using Infrastructure.Crosscutting.Framework.Utils;
using Domain.MainBoundedContext.RegistryModule.Aggregates.AccountAlertAgg;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;


namespace Application.MainBoundedContext.RegistryModule.Services
{
    public class AccountAlertAppService : IAccountAlertAppService
    {
        #region Atributos

        /// <summary>
        /// Each method opens its own scope from this factory instead of holding one across calls.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<AccountAlert> _accountAlertRepository;
        /// <summary>
        /// Used only by FindCachedAccountAlertCollection.
        /// </summary>
        private readonly IAppCache _appCache;

        #endregion

        #region Construtores

        public AccountAlertAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<AccountAlert> accountAlertRepository,
            IAppCache appCache)
        {
            // Every dependency is required: a null one fails construction with an
            // ArgumentNullException that names the parameter.
            if (dbContextScopeFactory == null)
            {
                throw new ArgumentNullException("dbContextScopeFactory");
            }
            if (accountAlertRepository == null)
            {
                throw new ArgumentNullException("accountAlertRepository");
            }
            if (appCache == null)
            {
                throw new ArgumentNullException("appCache");
            }

            _dbContextScopeFactory = dbContextScopeFactory;
            _accountAlertRepository = accountAlertRepository;
            _appCache = appCache;
        }

        #endregion

        #region IAccountAlertAppService

        /// <summary>
        /// Makes the stored alerts for customerId match accountAlertCollection, and returns true
        /// unless SaveChanges reports a negative count. customerId only selects the existing
        /// alerts; added alerts take their CustomerId from each DTO.
        /// </summary>
        public bool UpdateAccountAlertCollection(Guid customerId, List<AccountAlertDTO> accountAlertCollection, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.Create())
            {
                // This lookup opens its read-only scope while the write scope above is still open.
                var existingAccountAlertCollection = FindAccountAlertCollection(customerId, serviceHeader);
                if (existingAccountAlertCollection != null && existingAccountAlertCollection.Any())
                {
                    var set1 = (from AccountAlertDTO c in existingAccountAlertCollection ?? new List<AccountAlertDTO>() select c);
                    // A null incoming collection becomes empty here, so every stored alert ends up
                    // in resultRemoving.
                    var set2 = (from AccountAlertDTO c in accountAlertCollection ?? new List<AccountAlertDTO>() select c);
                    // Example: stored {A, B} and incoming {B, C}, where the comparer treats the
                    // two B entries as equal, gives intersection {B}. That makes resultAdding {C}
                    // and resultRemoving {A}, while B is left untouched.
                    var intersection = set1.Intersect(set2, new AccountAlertDTOEqualityComparer());
                    var resultAdding = set2.Except(intersection, new AccountAlertDTOEqualityComparer());
                    var resultRemoving = set1.Except(intersection, new AccountAlertDTOEqualityComparer());


                    // Incoming Ids are not used for additions; each one becomes a new entity from
                    // the factory.
                    foreach (var item in resultAdding)
                    {
                        var accountAlert = AccountAlertFactory.CreateAccountAlert(item.CustomerId, (int)item.Type, item.Threshold,
                        (int)item.Priority, item.MaskTransactionValue, item.ReceiveTextAlert, item.ReceiveEmailAlert,
                        item.MaskAccountBalance);
                        _accountAlertRepository.Add(accountAlert, serviceHeader);


                    }

                    foreach (var item in resultRemoving)
                    {
                        // Removal reloads the entity by the stored DTO's Id, and an Id that is no
                        // longer found is skipped.
                        var itemToRemove = _accountAlertRepository.Get(item.Id, serviceHeader);
                        if (itemToRemove != null) _accountAlertRepository.Remove(itemToRemove, serviceHeader);
                    }
                }
                else
                {
                    // With no stored alerts, every incoming DTO is added; a null incoming
                    // collection adds nothing but still saves.
                    foreach (var item in accountAlertCollection ?? new List<AccountAlertDTO>())
                    {
                        var accountAlert = AccountAlertFactory.CreateAccountAlert(item.CustomerId, (int)item.Type, item.Threshold,
                           (int)item.Priority, item.MaskTransactionValue, item.ReceiveTextAlert, item.ReceiveEmailAlert,
                           item.MaskAccountBalance);
                        _accountAlertRepository.Add(accountAlert, serviceHeader);

                    }
                }

                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// The repository does the projection to AccountAlertDTO itself, inside a read-only scope.
        /// </summary>
        public List<AccountAlertDTO> FindAccountAlertCollection(Guid customerId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = AccountAlertSpecifications.AccountAlertWithCustomerId(customerId);
                return _accountAlertRepository.AllMatching<AccountAlertDTO>(spec, serviceHeader);
            }
        }

        public List<AccountAlertDTO> FindAccountAlertCollection(Guid customerId, int accountAlertType, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = AccountAlertSpecifications.AccountAlertWithCustomerIdAndType(customerId,accountAlertType);

                var collection = _accountAlertRepository.AllMatching(spec, serviceHeader);
                // Returns null rather than an empty list when the repository yields null, so
                // callers such as UpsertAccountAlert check for both.
                if (collection != null)
                {
                    return collection.ProjectedAsCollection<AccountAlertDTO>();
                }
                return null;
            }
        }

        public List<AccountAlertDTO> FindCachedAccountAlertCollection(Guid customerId, int accountAlertType, ServiceHeader serviceHeader)
        {
            // The key joins domain, customer and type. For example, domain "Demo" and type 2 give
            // "Demo_AccountAlertCollectionByCustomer_{customerId}_AndAlertType_2", so different
            // application domains never share an entry. The lambda runs only on a cache miss.
            return _appCache.GetOrAdd(string.Format("{0}_AccountAlertCollectionByCustomer_{1}_AndAlertType_{2}", serviceHeader.ApplicationDomainName, customerId, accountAlertType), () =>
            {
                return this.FindAccountAlertCollection(customerId, accountAlertType, serviceHeader);
            });
        }

        /// <summary>
        /// A null DTO returns null without opening a scope; otherwise the new entity is saved and
        /// then projected back.
        /// </summary>
        public AccountAlertDTO AddAccountAlert(AccountAlertDTO accountAlertDTO, ServiceHeader serviceHeader)
        {
            if (accountAlertDTO != null)
            {
                using (var scope = _dbContextScopeFactory.Create())
                {
                    var accountAlert = AccountAlertFactory.CreateAccountAlert(accountAlertDTO.CustomerId, (int)accountAlertDTO.Type, accountAlertDTO.Threshold,
                        (int)accountAlertDTO.Priority, accountAlertDTO.MaskTransactionValue, accountAlertDTO.ReceiveTextAlert, accountAlertDTO.ReceiveEmailAlert,
                        accountAlertDTO.MaskAccountBalance);
                    _accountAlertRepository.Add(accountAlert, serviceHeader);
                    scope.SaveChanges(serviceHeader);
                    return accountAlert.ProjectedAs<AccountAlertDTO>();
                }
            }

            return null;
        }

        public bool UpdateAccountAlert(AccountAlertDTO accountAlertDTO, ServiceHeader serviceHeader)
        {
            var retVal = false;

            // An incomplete DTO returns false before any scope is opened.
            if (accountAlertDTO == null || accountAlertDTO.Id == Guid.Empty || accountAlertDTO.CustomerId == Guid.Empty) return retVal;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var beingUpdatedAccountAlert = _accountAlertRepository.Get(accountAlertDTO.Id, serviceHeader);

                if (beingUpdatedAccountAlert != null)
                {
                    // Merge receives the loaded entity together with a new one built from the DTO,
                    // so the DTO's Id serves only to find the target.
                    var currentAccountAlert = AccountAlertFactory.CreateAccountAlert(accountAlertDTO.CustomerId, (int)accountAlertDTO.Type, accountAlertDTO.Threshold,
                        (int)accountAlertDTO.Priority, accountAlertDTO.MaskTransactionValue, accountAlertDTO.ReceiveTextAlert, accountAlertDTO.ReceiveEmailAlert,
                        accountAlertDTO.MaskAccountBalance);
                    _accountAlertRepository.Merge(beingUpdatedAccountAlert, currentAccountAlert, serviceHeader);

                    // retVal stays false when no alert has that Id.
                    retVal = scope.SaveChanges(serviceHeader) >= 0;
                }
            }

            return retVal;
        }

        public AccountAlertDTO FindAccountAlert(Guid accountAlertId, ServiceHeader serviceHeader)
        {
            // An empty Guid short-circuits to null without touching the store.
            if (accountAlertId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var accountAlert = _accountAlertRepository.Get(accountAlertId, serviceHeader);

                    if (accountAlert != null)
                    {
                        return accountAlert.ProjectedAs<AccountAlertDTO>();
                    }

                    return null;
                }
            }
            else return null;
            
        }

        public PageCollectionInfo<AccountAlertDTO> FindAccountAlertsByCustomerIdAndFilterInPage(Guid customerId,
            string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = AccountAlertSpecifications.AccountAlertWithTextAndCustomerId(customerId, text);
                // Pages are ordered by SequentialId, which keeps page boundaries stable between
                // calls.
                var orderedBy = new List<string>() { "SequentialId" };
                var result = _accountAlertRepository.AllMatchingPaged(spec, pageIndex, pageSize, orderedBy, true,
                    serviceHeader);
                // Casting to object forces a plain reference null test, bypassing any overloaded
                // == on the result type.
                if ((object)result != null)
                {
                    var accountCollection = result.PageCollection.ProjectedAsCollection<AccountAlertDTO>();
                    var totalCount = result.ItemsCount;
                    // The request's page index and size are echoed back alongside the total item
                    // count.
                    return new PageCollectionInfo<AccountAlertDTO>
                        {
                            PageCollection = accountCollection,
                            ItemsCount = totalCount,
                            PageIndex = pageIndex,
                            PageSize = pageSize
                        };
                }

                return null;
            }
        }

        public bool UpsertAccountAlert(AccountAlertDTO accountAlertDTO, ServiceHeader serviceHeader)
        {
            if (accountAlertDTO == null) return false;
            // The customer-and-type lookup decides between updating an existing alert and adding a
            // new one.
            var existingAccountAlertCollection = FindAccountAlertCollection(accountAlertDTO.CustomerId,
                (int)accountAlertDTO.Type, serviceHeader);

            if (existingAccountAlertCollection != null && existingAccountAlertCollection.Any())
            {
                // Only the first match is changed, even if several share the same customer and
                // type. Five settings are copied onto it, and its Id then drives
                // UpdateAccountAlert.
                var accountAlert = existingAccountAlertCollection.FirstOrDefault();
                accountAlert.Threshold = accountAlertDTO.Threshold;
                accountAlert.MaskTransactionValue = accountAlertDTO.MaskTransactionValue;
                accountAlert.ReceiveTextAlert = accountAlertDTO.ReceiveTextAlert;
                accountAlert.ReceiveEmailAlert = accountAlertDTO.ReceiveEmailAlert;
                accountAlert.MaskAccountBalance = accountAlertDTO.MaskAccountBalance;
                return UpdateAccountAlert(accountAlert, serviceHeader);
            }

            // With no match a new alert is added, and success means AddAccountAlert returned a
            // non-null DTO.
            return AddAccountAlert(accountAlertDTO, serviceHeader) != null;
        }

        #endregion
    }
}
