/*
 * Manages loan product exemptions and the customer entries linked to them. DTOs are turned into
 * domain aggregates through factories, stored through two repositories, and projected back to DTOs
 * for results. Each write opens its own database context scope and calls SaveChanges once, while
 * each read runs inside a read-only scope that stays open until the awaited query finishes. The
 * add and update overloads that take entries first save the exemption, then call the
 * entry-collection method, which deletes the exemption's current entries and recreates them from
 * the given list. The lookup by customer and loan product has a synchronous form, which the cached
 * variant wraps with LazyCache.
 */
using Domain.MainBoundedContext.RegistryModule.Aggregates.LoanProductExemptionAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.LoanProductExemptionEntryAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using Application.MainBoundedContext.DTO.RegistryModule;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LazyCache;
using System.Linq;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Application.Seedwork;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    public class LoanProductExemptionAppService : ILoanProductExemptionAppService
    {
        /// <summary>
        /// Every write method pairs Add or Remove on a repository with a save on a scope from this
        /// factory, and reports success from the count that save returns.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<LoanProductExemption> _loanProductExemptionRepository;
        private readonly IRepository<LoanProductExemptionEntry> _loanProductExemptionEntryRepository;
        /// <summary>
        /// Used only by FetchCachedCustomerLoanProductExemptions; no method in this class removes
        /// or refreshes a cached key.
        /// </summary>
        private readonly IAppCache _appCache;


        public LoanProductExemptionAppService(IDbContextScopeFactory dbContextScopeFactory,
                                              IRepository<LoanProductExemption> loanProductExemptionRepository,
                                              IRepository<LoanProductExemptionEntry> loanProductExemptionEntryRepository,
                                              IAppCache appCache)
        {
            // Each dependency is checked before any is stored, so a missing one fails construction
            // with ArgumentNullException naming the parameter, rather than failing later on first
            // use.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (loanProductExemptionRepository == null)
                throw new ArgumentNullException("loanProductExemptionRepository");
            if (loanProductExemptionEntryRepository == null)
                throw new ArgumentNullException("loanProductExemptionEntryRepository");
            if (appCache == null)
                throw new ArgumentNullException("appCache");

            _dbContextScopeFactory = dbContextScopeFactory;
            _loanProductExemptionRepository = loanProductExemptionRepository;
            _loanProductExemptionEntryRepository = loanProductExemptionEntryRepository;
            _appCache = appCache;
        }

        /// <summary>
        /// Add new LoanProductExemption Agg
        /// </summary>
        /// <param name="loanProductExemptionDTO">loan product exemption DTO</param>
        /// <param name="serviceHeader">service header</param>
        public async Task<LoanProductExemptionDTO> AddNewLoanProductExemptionAsync(LoanProductExemptionDTO loanProductExemptionDTO, ServiceHeader serviceHeader)
        {
            // Validation runs on a binding-model projection of the DTO, not on the DTO itself. All
            // error messages are joined with new lines into one InvalidOperationException, so an
            // invalid DTO never reaches the database.
            var bindingModel = loanProductExemptionDTO.ProjectedAs<LoanProductExemptionBindingModel>();

            bindingModel.ValidateAll();

            if (bindingModel.HasErrors)
            {
                throw new InvalidOperationException(string.Join(Environment.NewLine, bindingModel.ErrorMessages));
            }

            using (var contextScope = _dbContextScopeFactory.Create())
            {
                //check if there is an existing loan product with the same id
                var findLoanProductExemptionWithLoanProductIdSpecification =
                    LoanProductExemptionSpecifications.LoanProductExemptionWithLoanProductId(loanProductExemptionDTO.LoanProductId);

                // Duplicate check on the DTO's LoanProductId: any existing exemption for that loan
                // product rejects the add with InvalidOperationException, while a null or empty
                // result lets it through.
                var list = await _loanProductExemptionRepository.AllMatchingAsync(
                    findLoanProductExemptionWithLoanProductIdSpecification, serviceHeader);

                if (list != null && list.Any())
                {
                    throw new InvalidOperationException("Sorry, but the selected loan product already exists as an exemption!");
                }

                //create the loan product exemption aggregate
                var newLoanProductExemption = LoanProductExemptionFactory.CreateLoanProductExemption(loanProductExemptionDTO.LoanProductId,
                                                                                                     loanProductExemptionDTO.Description);

                _loanProductExemptionRepository.Add(newLoanProductExemption, serviceHeader);

                // The DTO is projected from the new aggregate only after a save that reports
                // changes, so the caller gets the stored values, including its Id. A save
                // reporting zero changes yields null, which the overload with entries treats as
                // nothing to link.
                var changedEntitiesCount = await contextScope.SaveChangesAsync(serviceHeader);
                return changedEntitiesCount > 0 ? newLoanProductExemption.ProjectedAs<LoanProductExemptionDTO>() : null;
            }
        }

        /// <summary>
        /// Add new LoanProductExemption Agg with its entry collection
        /// </summary>
        /// <param name="loanProductExemptionDTO">loan product exemption DTO</param>
        /// <param name="loanProductExemptionEntryDTOs">collection of loan product exemption entry</param>
        /// <param name="serviceHeader">service header</param>
        public async Task<LoanProductExemptionDTO> AddNewLoanProductExemptionAsync(LoanProductExemptionDTO loanProductExemptionDTO,
                                                                                   List<LoanProductExemptionEntryDTO> loanProductExemptionEntryDTOs,
                                                                                   ServiceHeader serviceHeader)
        {
            // This overload works in two separate scopes. The call above commits the exemption
            // before any entry is written, so if the entry step throws, the exemption stays saved
            // without its entries. Entries are written only when the add returned a DTO, and they
            // are tied to the Id of the saved exemption, not to any Id on the incoming DTO.
            var returned = await AddNewLoanProductExemptionAsync(loanProductExemptionDTO, serviceHeader);

            if (returned != null)
            {
                await UpdateLoanProductExemptionEntryCollectionAsync(returned.Id,
                                                                     loanProductExemptionEntryDTOs,
                                                                     serviceHeader);
            }

            return returned;
        }

        /// <summary>
        /// Update existing LoanProductExemption Agg
        /// </summary>
        /// <param name="loanProductExemptionDTO">loan product exemption DTO</param>
        /// <param name="serviceHeader">service header</param>
        public async Task<bool> UpdateLoanProductExemptionAsync(LoanProductExemptionDTO loanProductExemptionDTO, ServiceHeader serviceHeader)
        {
            // Same validation as the add path: an invalid DTO throws before any lookup is made.
            var bindingModel = loanProductExemptionDTO.ProjectedAs<LoanProductExemptionBindingModel>();

            bindingModel.ValidateAll();

            if (bindingModel.HasErrors)
            {
                throw new InvalidOperationException(string.Join(Environment.NewLine, bindingModel.ErrorMessages));
            }

            using (var contextScope = _dbContextScopeFactory.Create())
            {
                // An unknown Id is not an error; the method returns false without saving anything.
                var loanProductExemption = await _loanProductExemptionRepository.GetAsync(loanProductExemptionDTO.Id, serviceHeader);

                if (loanProductExemption != null)
                {
                    // Only LoanProductId and Description are taken from the DTO. They go through
                    // the same factory used for creation, and Merge receives that new aggregate
                    // alongside the tracked one loaded above. Unlike the add path, nothing checks
                    // here whether another exemption already uses the same LoanProductId.
                    var incomingLoanProductExemption = LoanProductExemptionFactory
                                                        .CreateLoanProductExemption(loanProductExemptionDTO.LoanProductId,
                                                                                    loanProductExemptionDTO.Description);

                    _loanProductExemptionRepository.Merge(loanProductExemption, incomingLoanProductExemption, serviceHeader);

                    // True only when the save reports at least one change. A caller therefore gets
                    // false both for an unknown Id and for a save that changed nothing.
                    var changedEntitiesCount = await contextScope.SaveChangesAsync(serviceHeader);
                    return changedEntitiesCount > 0;
                }
                
                return false;
            }
        }

        /// <summary>
        /// Update existing LoanProductExemption Agg with its entry collection
        /// </summary>
        /// <param name="loanProductExemptionDTO">loan product exemption DTO</param>
        /// <param name="loanProductExemptionEntryDTOs">collection of loan product exemption entry</param>
        /// <param name="serviceHeader">service header</param>
        public async Task<bool> UpdateLoanProductExemptionAsync(LoanProductExemptionDTO loanProductExemptionDTO, 
                                                                List<LoanProductExemptionEntryDTO> loanProductExemptionEntryDTOs,
                                                                ServiceHeader serviceHeader)
        {
            // The entry collection is replaced whatever the header update returned, even when it
            // returned false. If the exemption was not found, the collection call finds no parent
            // and adds nothing. The return value reflects only the header update, and the two
            // steps commit in separate scopes.
            var ret = await UpdateLoanProductExemptionAsync(loanProductExemptionDTO, serviceHeader);

            if (loanProductExemptionDTO != null)
            {
                await UpdateLoanProductExemptionEntryCollectionAsync(loanProductExemptionDTO.Id,
                                                             loanProductExemptionEntryDTOs,
                                                                     serviceHeader);
            }

            return ret;
        }


        /// <summary>
        /// Add new LoanProductExemption Entry
        /// </summary>
        /// <param name="loanProductExemptionEntryDTO">loan product exemption entry DTO</param>
        /// <param name="serviceHeader">service header</param>
        public async Task<LoanProductExemptionEntryDTO> AddNewLoanProductExemptionEntryAsync(LoanProductExemptionEntryDTO loanProductExemptionEntryDTO,
                                                                                             ServiceHeader serviceHeader)
        {
            var bindingModel = loanProductExemptionEntryDTO.ProjectedAs<LoanProductExemptionEntryBindingModel>();

            bindingModel.ValidateAll();

            if (bindingModel.HasErrors)
            {
                throw new InvalidOperationException(string.Join(Environment.NewLine, bindingModel.ErrorMessages));
            }

            using (var contextScope = _dbContextScopeFactory.Create())
            {
                //check if there is an existing customer with the loan product exemption id
                var findLoanProductExemptionEntryWithCustomerIdAndLoanProductExemptionIdSpecification
                    = LoanProductExemptionEntrySpecifications.LoanProductExemptionEntryWithCustomerIdAndLoanProductExemptionId(
                                                                            loanProductExemptionEntryDTO.CustomerId,
                                                                            loanProductExemptionEntryDTO.LoanProductExemptionId);

                // Counts entries matching both the DTO's CustomerId and its
                // LoanProductExemptionId. Any match rejects the add, so linking the same customer
                // to the same exemption a second time throws. The collection-replacement method
                // further down does not run this check.
                var totalTEntities = await _loanProductExemptionEntryRepository
                                        .AllMatchingCountAsync(findLoanProductExemptionEntryWithCustomerIdAndLoanProductExemptionIdSpecification, serviceHeader);

                if (totalTEntities > 0)
                {
                    throw new InvalidOperationException("Sorry, but the selected customer is already linked to an exemption!");
                }

                //create the loan product exemption entry aggregate
                var newLoanProductExemptionEntry = LoanProductExemptionEntryFactory
                                                     .CreateLoanProductExemptionEntry(loanProductExemptionEntryDTO.LoanProductExemptionId,
                                                                                      loanProductExemptionEntryDTO.CustomerId,
                                                                                      loanProductExemptionEntryDTO.Remarks);

                // The entry is built from only the DTO's LoanProductExemptionId, CustomerId and
                // Remarks, so any Id or other field it carries is not used.
                _loanProductExemptionEntryRepository.Add(newLoanProductExemptionEntry, serviceHeader);

                // As with the exemption add, null is returned when the save reports no changes.
                var changedEntitiesCount = await contextScope.SaveChangesAsync(serviceHeader);
                return changedEntitiesCount > 0 ? newLoanProductExemptionEntry.ProjectedAs<LoanProductExemptionEntryDTO>() : null;
            }
        }

        /// <summary>
        /// Remove existing LoanProductExemptionEntry Agg collection
        /// </summary>
        /// <param name="loanProductExemptionEntryDTOs">collection of loan product exemption entry</param>
        /// <param name="serviceHeader">service header</param>
        public async Task<bool> RemoveLoanProductExemptionEntriesAsync(List<LoanProductExemptionEntryDTO> loanProductExemptionEntryDTOs,
                                                                       ServiceHeader serviceHeader)
        {
            using (var contextScope = _dbContextScopeFactory.Create())
            {
                // Removal happens in one scope and is committed by a single save after the loop.
                // Items with an empty Id, and Ids that no longer exist, are skipped without error;
                // a null list throws as soon as the loop starts.
                foreach (var tep in loanProductExemptionEntryDTOs)
                {
                    if (tep.Id != Guid.Empty)
                    {
                        var persisted = await _loanProductExemptionEntryRepository.GetAsync(tep.Id, serviceHeader);

                        if (persisted != null)
                        {
                            _loanProductExemptionEntryRepository.Remove(persisted, serviceHeader);
                        }
                    }
                }

                var changedEntitiesCount = await contextScope.SaveChangesAsync(serviceHeader);
                // True when the save reports at least one removal. An empty list, or one holding
                // only skipped items, gives false when the save reports no changes.
                return changedEntitiesCount > 0;
            }
        }

        /// <summary>
        /// Replace the LoanProductExemptionEntries of a LoanProductExemption: the
        /// existing entries are removed and a new entry is created for each item
        /// of the collection passed.
        /// </summary>
        /// <param name="loanProductExemptionId">parent aggregate</param>
        /// <param name="loanProductExemptionEntryCollection">collection of loan product exemption entry</param>
        /// <param name="serviceHeader">service header</param>
        public async Task<bool> UpdateLoanProductExemptionEntryCollectionAsync(Guid loanProductExemptionId,
                                                                               List<LoanProductExemptionEntryDTO> loanProductExemptionEntryCollection,
                                                                               ServiceHeader serviceHeader)
        {
            // Replace semantics, traced: an exemption with entries for customers A and B, updated
            // with a list holding B and C, ends with entries for B and C only. B's old entry is
            // removed and recreated from the list, so its remarks become those in the list. When
            // the parent exemption is not found, nothing is removed or added.
            using (var contextScope = _dbContextScopeFactory.Create())
            {
                var persisted = await _loanProductExemptionRepository.GetAsync(loanProductExemptionId, serviceHeader);

                if (persisted != null)
                {
                    //if there are any loan product exemption entries, clean those entries first
                    var currentLoanProductExemptionEntries = await FindLoanProductExemptionEntriesByLoanProductExemptionIdAsync(
                                                                        persisted.Id,
                                                                        serviceHeader);

                    // The lookup returns DTOs, while Remove takes the entity, so each entry is
                    // loaded again by Id through the entry repository. An entry that is gone by
                    // then is skipped.
                    if (currentLoanProductExemptionEntries != null && currentLoanProductExemptionEntries.Any())
                    {
                        foreach (var fe in currentLoanProductExemptionEntries)
                        {
                            var p = await _loanProductExemptionEntryRepository.GetAsync(fe.Id, serviceHeader);

                            if (p != null)
                            {
                                _loanProductExemptionEntryRepository.Remove(p, serviceHeader);
                            }
                        }
                    }

                    //if we have ones to add, add these ones
                    if (loanProductExemptionEntryCollection.Any())
                    {
                        // A null list throws at the Any() test above, but only when the exemption
                        // exists. There is no duplicate check, so a customer listed twice gets two
                        // entries. Each new entry is tied to the persisted exemption's Id,
                        // whatever LoanProductExemptionId the item carries.
                        foreach (var fe in loanProductExemptionEntryCollection)
                        {
                            var loanProductExemptionEntry = LoanProductExemptionEntryFactory.CreateLoanProductExemptionEntry(persisted.Id, 
                                                                                                                             fe.CustomerId,
                                                                                                                             fe.Remarks);
                            _loanProductExemptionEntryRepository.Add(loanProductExemptionEntry, serviceHeader);
                        }
                    }
                }

                // Deletes and inserts are committed together by one synchronous save, even though
                // the method is async. The result is true whenever the save count is zero or more,
                // so an unknown exemption Id, or an empty list with no existing entries, still
                // reports success.
                var changedEntitiesCount = contextScope.SaveChanges(serviceHeader);
                return changedEntitiesCount >= 0;
            }
        }

        /// <summary>
        /// Find existing LoanProductExemption Agg
        /// </summary>
        /// <param name="serviceHeader">service header</param>
        public async Task<List<LoanProductExemptionDTO>> FindLoanProductExemptionsAsync(ServiceHeader serviceHeader)
        {
            // The query is awaited inside the using block so the read-only scope stays open until
            // the results are read; returning the task without awaiting it would dispose the scope
            // first.
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return await _loanProductExemptionRepository.GetAllAsync<LoanProductExemptionDTO>(serviceHeader);
            }
        }

        /// <summary>
        /// Find existing LoanProductExemption Agg paged collection
        /// </summary>
        /// <param name="text">lookup text</param>
        /// <param name="pageIndex">page index</param>
        /// <param name="pageSize">page size</param>
        /// <param name="serviceHeader">service header</param>
        public async Task<PageCollectionInfo<LoanProductExemptionDTO>> FindLoanProductExemptionsAsync(string text,
                                                                                           int pageIndex,
                                                                                           int pageSize,
                                                                                           ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var findLoanProductExemptionsSpecifications =
                                LoanProductExemptionSpecifications.LoanProductExemptionFullText(text);
                // Pages are ordered by SequentialId, and the lookup text goes into a full-text
                // specification. pageIndex and pageSize are passed straight to the repository with
                // no checks here, so their valid range is whatever AllMatchingPagedAsync accepts.
                var sortList = new List<string>() { "SequentialId" };

                return await _loanProductExemptionRepository.AllMatchingPagedAsync<LoanProductExemptionDTO>(
                    findLoanProductExemptionsSpecifications, pageIndex, pageSize, sortList, true, serviceHeader);
            }
        }

        /// <summary>
        /// Find existing LoanProductExemption Agg by id
        /// </summary>
        /// <param name="loanProductExemptionId">loan product exemption id</param>
        /// <param name="serviceHeader">service header</param>
        public async Task<LoanProductExemptionDTO> FindLoanProductExemptionAsync(Guid loanProductExemptionId,
                                                                          ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // For an unknown Id this returns whatever GetAsync returns; the method adds no
                // check of its own.
                return await _loanProductExemptionRepository.GetAsync<LoanProductExemptionDTO>
                                                            (loanProductExemptionId, serviceHeader);
            }
        }

        /// <summary>
        /// Find existing LoanProductExemptionEntry Agg collection by LoanProductExemption id
        /// </summary>
        /// <param name="loanProductExemptionId">loan product exemption id</param>
        /// <param name="serviceHeader">service header</param>
        public async Task<List<LoanProductExemptionEntryDTO>> FindLoanProductExemptionEntriesByLoanProductExemptionIdAsync(Guid loanProductExemptionId,
                                                                                                                    ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Builds the same specification as the paged overload, but with empty search text
                // and the fixed filter value 23 in place of a caller's customerFilter. This
                // unpaged result is the set that UpdateLoanProductExemptionEntryCollectionAsync
                // removes before recreating entries.
                var findLoanProductExemptionEntryByLoanProductExemptionIdSpecification
                    = LoanProductExemptionEntrySpecifications.LoanProductExemptionEntryWithLoanProductExemptionId(loanProductExemptionId, string.Empty, 
                                                            23);

                return await _loanProductExemptionEntryRepository
                                                       .AllMatchingAsync<LoanProductExemptionEntryDTO>(
                                                            findLoanProductExemptionEntryByLoanProductExemptionIdSpecification, serviceHeader);
            }
        }

        /// <summary>
        /// Find existing LoanProductExemptionEntry Agg paged collection by LoanProductExemption id
        /// </summary>
        /// <param name="loanProductExemptionId">loan product exemption id</param>
        /// <param name="serviceHeader">service header</param>
        public async Task<PageCollectionInfo<LoanProductExemptionEntryDTO>> FindLoanProductExemptionEntriesByLoanProductExemptionIdAsync(Guid loanProductExemptionId,
                                                                                                                          string text, int customerFilter,
                                                                                                                          int pageIndex, int pageSize,
                                                                                                                          ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // text and customerFilter go unchanged into the specification. Results are sorted
                // by SequentialId and cut to the requested page.
                var findLoanProductExemptionEntryByLoanProductExemptionIdSpecification
                    = LoanProductExemptionEntrySpecifications.LoanProductExemptionEntryWithLoanProductExemptionId(loanProductExemptionId,
                                                                                                                  text, customerFilter);
                var sortList = new List<string>() { "SequentialId" };

                return await _loanProductExemptionEntryRepository
                                                       .AllMatchingPagedAsync<LoanProductExemptionEntryDTO>(
                                                            findLoanProductExemptionEntryByLoanProductExemptionIdSpecification, 
                                                            pageIndex, pageSize, sortList, true, serviceHeader);
            }
        }

        /// <summary>
        /// Find existing LoanProductExemptionEntry Agg collection by Customer id
        /// </summary>
        /// <param name="customerId">customer id</param>
        /// <param name="serviceHeader">service header</param>
        public async Task<List<LoanProductExemptionEntryDTO>> FindLoanProductExemptionEntriesByCustomerIdAsync(Guid customerId,
                                                                                                                    ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Lists the customer's entries across every exemption, without paging.
                var findLoanProductExemptionEntryByCustomerIdSpecification
                    = LoanProductExemptionEntrySpecifications.LoanProductExemptionEntryWithCustomerId(customerId);

                return await _loanProductExemptionEntryRepository
                                                       .AllMatchingAsync<LoanProductExemptionEntryDTO>(
                                                            findLoanProductExemptionEntryByCustomerIdSpecification, 
                                                            serviceHeader);
            }
        }

        /// <summary>
        /// Find existing LoanProductExemptionEntry Agg collection by Customer id
        /// </summary>
        /// <param name="customerId">customer id</param>
        /// <param name="loanProductId">loan product id</param>
        /// <param name="serviceHeader">service header</param>
        public async Task<List<LoanProductExemptionEntryDTO>> FindLoanProductExemptionEntriesByCustomerIdAndLoanProductIdAsync(Guid customerId, Guid loanProductId,
                                                                                                             ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Same query as FetchCustomerLoanProductExemptions, but awaited, for async
                // callers.
                var findLoanProductExemptionEntryByCustomerIdAndLoanProductIdSpecification
                    = LoanProductExemptionEntrySpecifications.LoanProductExemptionEntryWithCustomerIdAndLoanProductId(customerId, loanProductId);

                return await _loanProductExemptionEntryRepository
                                                       .AllMatchingAsync<LoanProductExemptionEntryDTO>(
                                                            findLoanProductExemptionEntryByCustomerIdAndLoanProductIdSpecification, 
                                                            serviceHeader);
            }
        }

        /// <summary>
        /// Find Syncronously existing LoanProductExemptionEntry Agg collection by Customer id
        /// </summary>
        /// <param name="customerId">customer id</param>
        /// <param name="loanProductId">loan product id</param>
        /// <param name="serviceHeader">service header</param>
        public List<LoanProductExemptionEntryDTO> FetchCustomerLoanProductExemptions(Guid customerId,
                                                                                                             Guid loanProductId,
                                                                                                             ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Synchronous form of the customer and loan product lookup. The cached method
                // below calls it from its cache factory lambda, which returns the list directly
                // rather than a task.
                var findLoanProductExemptionEntryByCustomerIdAndLoanProductIdSpecification
                    = LoanProductExemptionEntrySpecifications.LoanProductExemptionEntryWithCustomerIdAndLoanProductId(customerId,
                                                                                                                      loanProductId);

                return _loanProductExemptionEntryRepository
                                                       .AllMatching<
                                                            LoanProductExemptionEntryDTO>(
                                                            findLoanProductExemptionEntryByCustomerIdAndLoanProductIdSpecification, 
                                                            serviceHeader);
            }
        }


       
        /// <summary>
        /// Cached wrapper over FetchCustomerLoanProductExemptions. It returns the same kind of
        /// list, possibly as it stood when the key was first filled.
        /// </summary>
        public List<LoanProductExemptionEntryDTO> FetchCachedCustomerLoanProductExemptions(Guid customerId, 
                                                                                           Guid loanProductId, 
                                                                                           ServiceHeader serviceHeader)
        {
            // Key example: an ApplicationDomainName of "Main" with both Guids in "D" format
            // (hyphenated, 36 characters each) gives
            // Main_LoanProductExemptionsByCustomer_<customer>_AndLoanProductId_<loan product>, so
            // each domain, customer and loan product combination is cached separately. The lambda
            // runs only on a cache miss; a hit returns the stored list without opening a scope.
            // Nothing in this class removes these keys, so entries added or removed here show up
            // in this method only after LazyCache drops the key.
            var LoanProductExemptionsByCustomerId = _appCache.GetOrAdd(string.Format("{0}_LoanProductExemptionsByCustomer_{1}_AndLoanProductId_{2}",
                                                                                      serviceHeader.ApplicationDomainName,
                                                                                      customerId.ToString("D"),
                                                                                      loanProductId.ToString("D")),  () =>
            {
                return FetchCustomerLoanProductExemptions(customerId,
                                                          loanProductId,
                                                          serviceHeader);
            });

            return LoanProductExemptionsByCustomerId;
        }
    }
}
