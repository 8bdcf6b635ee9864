/*
 * Records requests to substitute loan guarantors, each with entries that pair an existing
 * guarantor with a substitute customer, and carries out the substitution once a request is
 * submitted. AddNewLoanGuarantorSubstitutionRequest and UpdateLoanGuarantorSubstitutionRequest
 * write the request and its entries in one write scope and save. After that scope is disposed,
 * they call DoLoanGuarantorSubstitution. It reads the stored entries back through
 * FindLoanGuarantorSubstitutionRequestEntries, deactivates each old guarantor, adds an active copy
 * for the substitute, saves in a second scope and then hands the entries to the broker service for
 * alerts. The query methods open read-only scopes, filter through specifications and project
 * entities to DTOs, returning null rather than an empty result. Because the two saves are
 * separate, a request can be stored as Submitted even if the substitution save that follows does
 * not succeed.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanGuarantorAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanGuarantorSubstitutionRequestAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanGuarantorSubstitutionRequestEntryAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    public class LoanGuarantorSubstitutionRequestAppService : ILoanGuarantorSubstitutionRequestAppService
    {
        /// <summary>
        /// Supplies units of work: Create opens a write scope whose SaveChanges commits tracked
        /// changes, and CreateReadOnly wraps queries.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<LoanGuarantorSubstitutionRequest> _loanGuarantorSubstitutionRequestRepository;
        private readonly IRepository<LoanGuarantorSubstitutionRequestEntry> _loanGuarantorSubstitutionRequestEntryRepository;
        private readonly IRepository<LoanGuarantor> _loanGuarantorRepository;
        /// <summary>
        /// Called only from DoLoanGuarantorSubstitution, and only after the substitution save has
        /// succeeded.
        /// </summary>
        private readonly Application.MainBoundedContext.Services.IBrokerService _brokerService;

        public LoanGuarantorSubstitutionRequestAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<LoanGuarantorSubstitutionRequest> loanGuarantorSubstitutionRequestRepository,
            IRepository<LoanGuarantorSubstitutionRequestEntry> loanGuarantorSubstitutionRequestEntryRepository,
            IRepository<LoanGuarantor> loanGuarantorRepository,
            Application.MainBoundedContext.Services.IBrokerService brokerService)
        {
            // Each dependency is required, so a misconfigured container fails at construction
            // instead of at first use.
            if (dbContextScopeFactory == null) throw new ArgumentNullException("dbContextScopeFactory");
            if (loanGuarantorSubstitutionRequestRepository == null) throw new ArgumentNullException("loanGuarantorSubstitutionRequestRepository");
            if (loanGuarantorSubstitutionRequestEntryRepository == null) throw new ArgumentNullException("loanGuarantorSubstitutionRequestEntryRepository");
            if (loanGuarantorRepository == null) throw new ArgumentNullException("loanGuarantorRepository");
            if (brokerService == null) throw new ArgumentNullException("brokerService");

            _dbContextScopeFactory = dbContextScopeFactory;
            _loanGuarantorSubstitutionRequestRepository = loanGuarantorSubstitutionRequestRepository;
            _loanGuarantorSubstitutionRequestEntryRepository = loanGuarantorSubstitutionRequestEntryRepository;
            _loanGuarantorRepository = loanGuarantorRepository;
            _brokerService = brokerService;
        }

        /// <summary>
        /// Returns null when the DTO is null. When SaveChanges reports a negative count, it returns
        /// the caller's DTO unchanged. Otherwise it returns a projection of the saved request. The
        /// registration option decides both the stored status and whether guarantors are
        /// substituted.
        /// </summary>
        public LoanGuarantorSubstitutionRequestDTO AddNewLoanGuarantorSubstitutionRequest(LoanGuarantorSubstitutionRequestDTO loanGuarantorSubstitutionRequestDTO, List<LoanGuarantorSubstitutionRequestEntryDTO> loanGuarantorSubstitutionRequestEntryCollection, int loanGuarantorSubstitutionRegistrationOption, ServiceHeader serviceHeader)
        {
            if (loanGuarantorSubstitutionRequestDTO != null)
            {
                using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
                {
                    // Only BranchId, CustomerId and Remarks are taken from the DTO; any status or
                    // Id the caller sets on it is not copied to the entity.
                    LoanGuarantorSubstitutionRequest loanGuarantorSubstitutionRequest = LoanGuarantorSubstitutionRequestFactory
                        .CreateLoanGuarantorSubstitutionRequest(
                        loanGuarantorSubstitutionRequestDTO.BranchId, 
                        loanGuarantorSubstitutionRequestDTO.CustomerId, 
                        loanGuarantorSubstitutionRequestDTO.Remarks);

                    // The integer is cast to the enum. A value other than Save or SaveAndSubmit
                    // matches neither case, so Status stays as the factory left it.
                    switch ((LoanGuarantorSubstitutionRegistrationOption)loanGuarantorSubstitutionRegistrationOption)
                    {
                        case LoanGuarantorSubstitutionRegistrationOption.Save:
                            loanGuarantorSubstitutionRequest.Status = (byte)LoanGuarantorSubstitutionRequestStatus.Saved;
                            break;

                        case LoanGuarantorSubstitutionRegistrationOption.SaveAndSubmit:
                            loanGuarantorSubstitutionRequest.Status = (byte)LoanGuarantorSubstitutionRequestStatus.Submitted;
                            break;
                    }

                    // The request is added before its entries, which read
                    // loanGuarantorSubstitutionRequest.Id before SaveChanges runs, so they depend
                    // on the entity already carrying its Id here.
                    this._loanGuarantorSubstitutionRequestRepository.Add(loanGuarantorSubstitutionRequest, serviceHeader);

                    // A null or empty entry list is allowed; the request is then saved without
                    // entries, and a later substitution finds nothing to do.
                    if (loanGuarantorSubstitutionRequestEntryCollection != null && loanGuarantorSubstitutionRequestEntryCollection.Any())
                    {
                        foreach (LoanGuarantorSubstitutionRequestEntryDTO loanGuarantorSubstitutionRequestEntryDTO in loanGuarantorSubstitutionRequestEntryCollection)
                        {
                            LoanGuarantorSubstitutionRequestEntry loanGuarantorSubstitutionRequestEntry = LoanGuarantorSubstitutionRequestEntryFactory.CreateLoanGuarantorSubstitutionRequestEntry(
                                loanGuarantorSubstitutionRequest.Id, 
                                loanGuarantorSubstitutionRequestEntryDTO.LoanGuarantorId, 
                                loanGuarantorSubstitutionRequestEntryDTO.SubstituteCustomerId,
                                loanGuarantorSubstitutionRequestEntryDTO.Reference);

                            this._loanGuarantorSubstitutionRequestEntryRepository.Add(loanGuarantorSubstitutionRequestEntry, serviceHeader);
                        }
                    }


                    // A count of zero still counts as success. Only in that branch is the DTO
                    // replaced by the projection, which carries the stored Id the substitution
                    // step needs.
                    if (dbContextScope.SaveChanges(serviceHeader) >= 0)
                    {
                        loanGuarantorSubstitutionRequestDTO = loanGuarantorSubstitutionRequest.ProjectedAs<LoanGuarantorSubstitutionRequestDTO>();
                    }
                }

                // This check runs after the write scope is disposed, so the request and entries
                // are already committed when DoLoanGuarantorSubstitution reads them back. The
                // single-value In test is equivalent to comparing the option with SaveAndSubmit.
                if (loanGuarantorSubstitutionRequestDTO.Id != Guid.Empty && ((LoanGuarantorSubstitutionRegistrationOption)loanGuarantorSubstitutionRegistrationOption).In(LoanGuarantorSubstitutionRegistrationOption.SaveAndSubmit))
                {
                    DoLoanGuarantorSubstitution(loanGuarantorSubstitutionRequestDTO, serviceHeader);
                }
            }

            return loanGuarantorSubstitutionRequestDTO;
        }

        /// <summary>
        /// Returns true only when the stored request exists and SaveChanges reports zero or more
        /// changes. The DTO's Id is read without a null check, so the DTO must not be null.
        /// </summary>
        public Boolean UpdateLoanGuarantorSubstitutionRequest(LoanGuarantorSubstitutionRequestDTO loanGuarantorSubstitutionRequestDTO, List<LoanGuarantorSubstitutionRequestEntryDTO> loanGuarantorSubstitutionRequestEntryCollection, int loanGuarantorSubstitutionRegistrationOption, ServiceHeader serviceHeader)
        {
            Boolean result = false;

            // The previous status is captured before the switch below overwrites it. This lets a
            // request that was already Submitted be saved again without substituting its
            // guarantors a second time.
            Boolean alreadySubmitted = false;

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                LoanGuarantorSubstitutionRequest loanGuarantorSubstitutionRequest = this._loanGuarantorSubstitutionRequestRepository.Get(loanGuarantorSubstitutionRequestDTO.Id, serviceHeader);

                if (loanGuarantorSubstitutionRequest != null)
                {
                    alreadySubmitted = loanGuarantorSubstitutionRequest.Status == (byte)LoanGuarantorSubstitutionRequestStatus.Submitted;

                    // Remarks is the only request field copied from the DTO; the branch and
                    // customer set at creation stay as they were.
                    loanGuarantorSubstitutionRequest.Remarks = loanGuarantorSubstitutionRequestDTO.Remarks;

                    switch ((LoanGuarantorSubstitutionRegistrationOption)loanGuarantorSubstitutionRegistrationOption)
                    {
                        case LoanGuarantorSubstitutionRegistrationOption.Save:
                            loanGuarantorSubstitutionRequest.Status = (byte)LoanGuarantorSubstitutionRequestStatus.Saved;
                            break;

                        case LoanGuarantorSubstitutionRegistrationOption.SaveAndSubmit:
                            loanGuarantorSubstitutionRequest.Status = (byte)LoanGuarantorSubstitutionRequestStatus.Submitted;
                            break;
                    }
                    
                    // The stored entries come from a separate read-only scope opened inside this
                    // write scope, and are returned as DTOs or null when there are none.
                    List<LoanGuarantorSubstitutionRequestEntryDTO> existingLoanGuarantorSubstitutionRequestEntryCollection = FindLoanGuarantorSubstitutionRequestEntries(serviceHeader, loanGuarantorSubstitutionRequest.Id);

                    // When entries already exist, they are diffed against the incoming list.
                    // Otherwise every incoming entry is simply added.
                    if (existingLoanGuarantorSubstitutionRequestEntryCollection != null && existingLoanGuarantorSubstitutionRequestEntryCollection.Any())
                    {
                        // A holds the stored entries and B the incoming ones; a null incoming list
                        // becomes empty, so every stored entry ends up removed.
                        var existingLoanGuarantorSubstitutionRequestEntryCollectionA = from c in existingLoanGuarantorSubstitutionRequestEntryCollection ?? new List<LoanGuarantorSubstitutionRequestEntryDTO>()
                                                                               select c;

                        var existingLoanGuarantorSubstitutionRequestEntryCollectionB = from c in loanGuarantorSubstitutionRequestEntryCollection ?? new List<LoanGuarantorSubstitutionRequestEntryDTO>()
                                                                                      select c;

                        // Matching is decided by
                        // LoanGuarantorSubstitutionRequestEntryDTOEqualityComparer. For stored {x,
                        // y} and incoming {y, z}, the common set is {y}, added is {z} and removed
                        // is {x}. Matched entries are left untouched in the store.
                        var commonCustomers = existingLoanGuarantorSubstitutionRequestEntryCollectionA.Intersect(existingLoanGuarantorSubstitutionRequestEntryCollectionB, new LoanGuarantorSubstitutionRequestEntryDTOEqualityComparer());
                        // Except is a set operation, so incoming entries that the comparer treats
                        // as equal to each other are added only once.
                        var addedCustomers = existingLoanGuarantorSubstitutionRequestEntryCollectionB.Except(commonCustomers, new LoanGuarantorSubstitutionRequestEntryDTOEqualityComparer());
                        var removedCustomers = existingLoanGuarantorSubstitutionRequestEntryCollectionA.Except(commonCustomers, new LoanGuarantorSubstitutionRequestEntryDTOEqualityComparer());

                        // Each added entry is built as a new entity under this request's Id; the
                        // incoming DTO's own Id is not used.
                        foreach (LoanGuarantorSubstitutionRequestEntryDTO loanGuarantorSubstitutionRequestEntryDTO in addedCustomers)
                        {
                            LoanGuarantorSubstitutionRequestEntry loanGuarantorSubstitutionRequestEntry = LoanGuarantorSubstitutionRequestEntryFactory.CreateLoanGuarantorSubstitutionRequestEntry(
                                loanGuarantorSubstitutionRequest.Id,
                                loanGuarantorSubstitutionRequestEntryDTO.LoanGuarantorId,
                                loanGuarantorSubstitutionRequestEntryDTO.SubstituteCustomerId,
                                loanGuarantorSubstitutionRequestEntryDTO.Reference);

                            this._loanGuarantorSubstitutionRequestEntryRepository.Add(loanGuarantorSubstitutionRequestEntry, serviceHeader);
                        }

                        // Removed entries are reloaded by the stored DTO's Id, so the entity is
                        // tracked by this write scope before it is removed.
                        foreach (LoanGuarantorSubstitutionRequestEntryDTO loanGuarantorSubstitutionRequestEntryDTO in removedCustomers)
                        {
                            LoanGuarantorSubstitutionRequestEntry loanGuarantorSubstitutionRequestEntry = this._loanGuarantorSubstitutionRequestEntryRepository.Get(loanGuarantorSubstitutionRequestEntryDTO.Id,
                                serviceHeader);

                            // An entry that can no longer be loaded is skipped instead of failing
                            // the update.
                            if (loanGuarantorSubstitutionRequestEntry != null)
                            {
                                this._loanGuarantorSubstitutionRequestEntryRepository.Remove(loanGuarantorSubstitutionRequestEntry, serviceHeader);
                            }
                        }
                    }
                    else
                    {
                        // No stored entries exist, so every incoming entry is added; a null
                        // incoming list adds nothing.
                        foreach (LoanGuarantorSubstitutionRequestEntryDTO loanGuarantorSubstitutionRequestEntryDTO in loanGuarantorSubstitutionRequestEntryCollection ?? new List<LoanGuarantorSubstitutionRequestEntryDTO>())
                        {
                            LoanGuarantorSubstitutionRequestEntry loanGuarantorSubstitutionRequestEntry = LoanGuarantorSubstitutionRequestEntryFactory.CreateLoanGuarantorSubstitutionRequestEntry(
                                loanGuarantorSubstitutionRequest.Id,
                                loanGuarantorSubstitutionRequestEntryDTO.LoanGuarantorId,
                                loanGuarantorSubstitutionRequestEntryDTO.SubstituteCustomerId,
                                loanGuarantorSubstitutionRequestEntryDTO.Reference);

                            this._loanGuarantorSubstitutionRequestEntryRepository.Add(loanGuarantorSubstitutionRequestEntry, serviceHeader);
                        }
                    }

                    // Request changes, additions and removals are committed together in this one
                    // SaveChanges.
                    result = dbContextScope.SaveChanges(serviceHeader) >= 0;
                }
            }

            // Substitution runs only if the save succeeded, the request was not Submitted before
            // this call, and this call submits it. Saved followed by SaveAndSubmit substitutes;
            // Submitted followed by SaveAndSubmit does not.
            if (result && !alreadySubmitted && ((LoanGuarantorSubstitutionRegistrationOption)loanGuarantorSubstitutionRegistrationOption).In(LoanGuarantorSubstitutionRegistrationOption.SaveAndSubmit))
            {
                // The caller's DTO is passed; DoLoanGuarantorSubstitution reads only its Id and
                // loads the entries from the store.
                DoLoanGuarantorSubstitution(loanGuarantorSubstitutionRequestDTO, serviceHeader);
            }

            return result;
        }

        /// <summary>
        /// Returns every request matched by the default specification, or null when none match.
        /// </summary>
        public List<LoanGuarantorSubstitutionRequestDTO> FindLoanGuarantorSubstitutionRequests(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = LoanGuarantorSubstitutionRequestSpecifications.DefaultSpec();

                var loanGuarantorSubstitutionRequests = this._loanGuarantorSubstitutionRequestRepository.AllMatching(spec, serviceHeader);

                if (loanGuarantorSubstitutionRequests != null && loanGuarantorSubstitutionRequests.Any())
                {
                    return loanGuarantorSubstitutionRequests.ProjectedAsCollection<LoanGuarantorSubstitutionRequestDTO>();
                }

                return null;
            }
        }

        /// <summary>
        /// Returns one page ordered by SequentialId through AllMatchingPaged. ItemsCount is copied
        /// from the repository result, so callers can work out the page count from it.
        /// </summary>
        public PageCollectionInfo<LoanGuarantorSubstitutionRequestDTO> FindLoanGuarantorSubstitutionRequests(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = LoanGuarantorSubstitutionRequestSpecifications.DefaultSpec();

                // The sort key is given by property name as a string, so it must match a property
                // of the entity.
                var orderByDescending = new List<String>() { "SequentialId" };

                var loanGuarantorSubstitutionRequests = this._loanGuarantorSubstitutionRequestRepository.AllMatchingPaged(spec,
                    pageIndex, pageSize, orderByDescending, true, serviceHeader);

                // The result is null only when the repository returns no page object; an empty
                // page is still wrapped and returned.
                if (loanGuarantorSubstitutionRequests != null)
                {
                    List<LoanGuarantorSubstitutionRequestDTO> loanGuarantorSubstitutionRequestDTOCollection = loanGuarantorSubstitutionRequests.PageCollection.ProjectedAsCollection<LoanGuarantorSubstitutionRequestDTO>();
                    Int32 itemCount = loanGuarantorSubstitutionRequests.ItemsCount;

                    return new PageCollectionInfo<LoanGuarantorSubstitutionRequestDTO>
                    {
                        PageCollection = loanGuarantorSubstitutionRequestDTOCollection,
                        ItemsCount = itemCount
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Same paging and ordering as the overload above, filtered by date range, search text and
        /// customer filter.
        /// </summary>
        public PageCollectionInfo<LoanGuarantorSubstitutionRequestDTO> FindLoanGuarantorSubstitutionRequests(DateTime startDate, DateTime endDate, String text, Int32 customerFilter, Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = LoanGuarantorSubstitutionRequestSpecifications.LoanGuarantorSubstitutionRequestFullText(startDate, endDate, text, customerFilter);

                var orderByDescending = new List<String>() { "SequentialId" };

                var loanGuarantorSubstitutionRequests = this._loanGuarantorSubstitutionRequestRepository.AllMatchingPaged(spec,
                    pageIndex, pageSize, orderByDescending, true, serviceHeader);

                if (loanGuarantorSubstitutionRequests != null)
                {
                    List<LoanGuarantorSubstitutionRequestDTO> loanGuarantorSubstitutionRequestDTOCollection = loanGuarantorSubstitutionRequests.PageCollection.ProjectedAsCollection<LoanGuarantorSubstitutionRequestDTO>();
                    Int32 itemCount = loanGuarantorSubstitutionRequests.ItemsCount;

                    return new PageCollectionInfo<LoanGuarantorSubstitutionRequestDTO>
                    {
                        PageCollection = loanGuarantorSubstitutionRequestDTOCollection,
                        ItemsCount = itemCount
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Adds a status filter to the date, text and customer filters of the previous overload.
        /// </summary>
        public PageCollectionInfo<LoanGuarantorSubstitutionRequestDTO> FindLoanGuarantorSubstitutionRequests(DateTime startDate, DateTime endDate, Int32 status, String text, Int32 customerFilter, Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = LoanGuarantorSubstitutionRequestSpecifications.LoanGuarantorSubstitutionRequestWithStatusAndFullText(startDate, endDate, status, text, customerFilter);

                var orderByDescending = new List<String>() { "SequentialId" };

                var loanGuarantorSubstitutionRequests = this._loanGuarantorSubstitutionRequestRepository.AllMatchingPaged(spec,
                    pageIndex, pageSize, orderByDescending, true, serviceHeader);

                if (loanGuarantorSubstitutionRequests != null)
                {
                    List<LoanGuarantorSubstitutionRequestDTO> loanGuarantorSubstitutionRequestDTOCollection = loanGuarantorSubstitutionRequests.PageCollection.ProjectedAsCollection<LoanGuarantorSubstitutionRequestDTO>();
                    Int32 itemCount = loanGuarantorSubstitutionRequests.ItemsCount;

                    return new PageCollectionInfo<LoanGuarantorSubstitutionRequestDTO>
                    {
                        PageCollection = loanGuarantorSubstitutionRequestDTOCollection,
                        ItemsCount = itemCount
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Returns null without querying when branchIds is null or empty, instead of returning an
        /// empty page.
        /// </summary>
        public PageCollectionInfo<LoanGuarantorSubstitutionRequestDTO> FindLoanGuarantorSubstitutionRequestsByStatus(List<Guid> branchIds, Int32 status, DateTime startDate, DateTime endDate, String text, Int32 customerFilter, Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader)
        {
            if (branchIds != null && branchIds.Any())
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    // The branch list is turned into an array for the specification alongside the
                    // status, date, text and customer filters.
                    var spec = LoanGuarantorSubstitutionRequestSpecifications.LoanGuarantorSubstitutionRequestWithStatusAndFullTextAndBranches(startDate, endDate, status, text, customerFilter, 
                        branchIds.ExtendedToArray());

                    var orderByDescending = new List<String>() { "SequentialId" };

                    var loanGuarantorSubstitutionRequests = this._loanGuarantorSubstitutionRequestRepository.AllMatchingPaged(spec,
                        pageIndex, pageSize, orderByDescending, true, serviceHeader);

                    if (loanGuarantorSubstitutionRequests != null)
                    {
                        List<LoanGuarantorSubstitutionRequestDTO> loanGuarantorSubstitutionRequestDTOCollection = loanGuarantorSubstitutionRequests.PageCollection.ProjectedAsCollection<LoanGuarantorSubstitutionRequestDTO>();
                        Int32 itemCount = loanGuarantorSubstitutionRequests.ItemsCount;

                        return new PageCollectionInfo<LoanGuarantorSubstitutionRequestDTO>
                        {
                            PageCollection = loanGuarantorSubstitutionRequestDTOCollection,
                            ItemsCount = itemCount
                        };
                    }

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// An empty Guid returns null at once without opening a scope; an Id with no matching row
        /// also returns null.
        /// </summary>
        public LoanGuarantorSubstitutionRequestDTO FindLoanGuarantorSubstitutionRequest(Guid loanGuarantorSubstitutionRequestId, ServiceHeader serviceHeader)
        {
            if (loanGuarantorSubstitutionRequestId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    LoanGuarantorSubstitutionRequest loanGuarantorSubstitutionRequest = this._loanGuarantorSubstitutionRequestRepository.Get(loanGuarantorSubstitutionRequestId, serviceHeader);

                    if (loanGuarantorSubstitutionRequest != null)
                    {
                        return loanGuarantorSubstitutionRequest.ProjectedAs<LoanGuarantorSubstitutionRequestDTO>();
                    }

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns all requests for a customer, or null for an empty Guid or when nothing matches.
        /// </summary>
        public List<LoanGuarantorSubstitutionRequestDTO> FindLoanGuarantorSubstitutionRequestsByCustomerId(Guid customerId, ServiceHeader serviceHeader)
        {
            if (customerId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var spec = LoanGuarantorSubstitutionRequestSpecifications.LoanGuarantorSubstitutionRequestWithCustomerId(customerId);

                    var loanGuarantorSubstitutionRequests = this._loanGuarantorSubstitutionRequestRepository.AllMatching(spec, serviceHeader);

                    if (loanGuarantorSubstitutionRequests != null && loanGuarantorSubstitutionRequests.Any())
                    {
                        return loanGuarantorSubstitutionRequests.ProjectedAsCollection<LoanGuarantorSubstitutionRequestDTO>();
                    }

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// The params array lets callers pass one or several request Ids. Null is returned when no
        /// entries match, and both internal callers test for that null.
        /// </summary>
        public List<LoanGuarantorSubstitutionRequestEntryDTO> FindLoanGuarantorSubstitutionRequestEntries(ServiceHeader serviceHeader, params Guid[] loanGuarantorSubstitutionRequestIds)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = LoanGuarantorSubstitutionRequestEntrySpecifications.LoanGuarantorSubstitutionRequestEntryWithLoanGuarantorSubstitutionRequestId(loanGuarantorSubstitutionRequestIds);

                var loanGuarantorSubstitutionRequestEntries = this._loanGuarantorSubstitutionRequestEntryRepository.AllMatching(spec, serviceHeader);

                if (loanGuarantorSubstitutionRequestEntries != null && loanGuarantorSubstitutionRequestEntries.Any())
                {
                    return loanGuarantorSubstitutionRequestEntries.ProjectedAsCollection<LoanGuarantorSubstitutionRequestEntryDTO>();
                }

                return null;
            }
        }

        /// <summary>
        /// An empty Guid returns null without a query; so does an Id with no stored entry.
        /// </summary>
        public LoanGuarantorSubstitutionRequestEntryDTO FindLoanGuarantorSubstitutionRequestEntry(Guid loanGuarantorSubstitutionRequestEntryId, ServiceHeader serviceHeader)
        {
            if (loanGuarantorSubstitutionRequestEntryId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    LoanGuarantorSubstitutionRequestEntry loanGuarantorSubstitutionRequestEntry = this._loanGuarantorSubstitutionRequestEntryRepository.Get(loanGuarantorSubstitutionRequestEntryId, serviceHeader);

                    if (loanGuarantorSubstitutionRequestEntry != null)
                    {
                        return loanGuarantorSubstitutionRequestEntry.ProjectedAs<LoanGuarantorSubstitutionRequestEntryDTO>();
                    }

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Replaces the guarantor named by each stored entry of the request and returns whether the
        /// save succeeded. Both callers ignore the returned value.
        /// </summary>
        private Boolean DoLoanGuarantorSubstitution(LoanGuarantorSubstitutionRequestDTO loanGuarantorSubstitutionRequestDTO, ServiceHeader serviceHeader)
        {
            Boolean result = false;

            if (loanGuarantorSubstitutionRequestDTO != null)
            {
                // Entries are read in their own read-only scope before the write scope opens, so
                // the request's earlier save must already be committed.
                List<LoanGuarantorSubstitutionRequestEntryDTO> loanGuarantorSubstitutionRequestEntryCollection = FindLoanGuarantorSubstitutionRequestEntries(serviceHeader, loanGuarantorSubstitutionRequestDTO.Id);

                // A request with no stored entries leaves result false and sends no alerts.
                if (loanGuarantorSubstitutionRequestEntryCollection != null && loanGuarantorSubstitutionRequestEntryCollection.Any())
                {
                    using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
                    {
                        foreach (LoanGuarantorSubstitutionRequestEntryDTO loanGuarantorSubstitutionRequestEntryDTO in loanGuarantorSubstitutionRequestEntryCollection)
                        {
                            // An entry whose guarantor cannot be loaded is skipped here, but it is
                            // still included in the alert call below.
                            LoanGuarantor loanGuarantor = this._loanGuarantorRepository.Get(loanGuarantorSubstitutionRequestEntryDTO.LoanGuarantorId, serviceHeader);

                            if (loanGuarantor != null)
                            {
                                // The old guarantor is kept and marked Inactive rather than
                                // removed.
                                loanGuarantor.Status = (byte)LoanGuarantorStatus.Inactive;

                                // The new guarantor is built from SubstituteCustomerId together
                                // with the old one's loanee, loan product, loan case, share
                                // counts, amounts, appraisal factor and approval status.
                                LoanGuarantor newLoanGuarantor = LoanGuarantorFactory.CreateLoanGuarantor(loanGuarantorSubstitutionRequestEntryDTO.SubstituteCustomerId, loanGuarantor.LoaneeCustomerId, loanGuarantor.LoanProductId,
                                    loanGuarantor.LoanCaseId, loanGuarantor.TotalShares, loanGuarantor.CommittedShares, loanGuarantor.AmountGuaranteed, loanGuarantor.AmountPledged,
                                    loanGuarantor.AppraisalFactor, loanGuarantor.ApprovalStatus);

                                // The status is set after creation, so the new guarantor is stored
                                // as Active whatever the factory assigns.
                                newLoanGuarantor.Status = (byte)LoanGuarantorStatus.Active;

                                this._loanGuarantorRepository.Add(newLoanGuarantor, serviceHeader);
                            }
                        }

                        // All deactivations and additions for the request are committed in a
                        // single SaveChanges.
                        result = (dbContextScope.SaveChanges(serviceHeader) >= 0);
                    }

                    if (result)
                    {
                        // Alerts are sent only after a successful commit, with DMLCommand.None and
                        // the full entry list converted to an array.
                        this._brokerService.ProcessGuarantorSubstitutionAccountAlerts(DMLCommand.None, serviceHeader, loanGuarantorSubstitutionRequestEntryCollection.ExtendedToArray());
                    }
                }
            }

            return result;
        }
    }
}
