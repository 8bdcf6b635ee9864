/*
 * Takes petty cash requests through their lifecycle. A new request is stored as Processing, then
 * authorized or rejected singly or in a batch, and an authorized one is paid by posting journals;
 * the service also reads requests and replaces their commission links. Each public method opens
 * its own scope from the scope factory: writing scopes for changes, read-only scopes for queries.
 * Nothing is committed until that scope's SaveChanges runs. Creation takes two scoped steps, first
 * the insert and then a per-branch voucher number and document reference number. Payment collects
 * a primary journal plus one child journal per tariff, hands them to the posting service's bulk
 * save, and marks the request Paid only inside that save's callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Infrastructure.Crosscutting.Framework.Utils;
using Infrastructure.Crosscutting.Framework.Extensions;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Domain.MainBoundedContext;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.PettyCashRequestAgg;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.PettyCashRequestCommissionAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.Services;
using Valrezo.EntityFramework.Interfaces;
using Application.MainBoundedContext.DTO.Extensions;
using Infrastructure.Crosscutting.Framework.Configuration;
using Application.MainBoundedContext.FrontOfficeModule.Extensions;

namespace Application.MainBoundedContext.FrontOfficeModule.Services
{
    /// <summary>
    /// Application Service Implementation of PettyCashRequest
    /// </summary>
    public class PettyCashRequestAppService : IPettyCashRequestAppService
    {
        /// <summary>
        /// Every public method creates its own scope from this factory; repository reads and writes
        /// happen inside that scope and are committed only by its SaveChanges.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<PettyCashRequest> _pettyCashRequestRepository;
        private readonly IRepository<PettyCashRequestCommission> _pettyCashRequestCommissionRepository;
        /// <summary>
        /// Used only by PaySundryPettyCashRequest, to build double entries on journals and to bulk
        /// save them.
        /// </summary>
        private readonly IJournalEntryPostingService _journalEntryPostingService;
        /// <summary>
        /// Handed to GenerateDocumentReferenceNumber when a new request's document reference number
        /// is built.
        /// </summary>
        private readonly IServiceBrokerConfigOptions _serviceBrokerConfigOptions;

        /// <summary>
        /// Initializes a new instance of the <see cref="PettyCashRequestAppService"/> class.
        /// </summary>
        /// <param name="dbContextScopeFactory">The db context scope factory.</param>
        /// <param name="pettyCashRequestRepository">The petty cash request repository.</param>
        /// <param name="pettyCashRequestCommissionRepository">The petty cash request commission repository.</param>
        /// <param name="journalEntryPostingService">The journal entry posting service.</param>
        /// <param name="serviceBrokerConfigOptions">The service broker config options.</param>
        public PettyCashRequestAppService(IDbContextScopeFactory dbContextScopeFactory,
                                          IRepository<PettyCashRequest> pettyCashRequestRepository,
                                          IRepository<PettyCashRequestCommission> pettyCashRequestCommissionRepository,
                                          IJournalEntryPostingService journalEntryPostingService,
                                          IServiceBrokerConfigOptions serviceBrokerConfigOptions)
        {
            // Every dependency is required; a null one throws ArgumentNullException naming the
            // parameter, so a misconfigured setup fails when the service is constructed rather
            // than on its first call.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (pettyCashRequestRepository == null)
                throw new ArgumentNullException("pettyCashRequestRepository");

            if (pettyCashRequestCommissionRepository == null)
                throw new ArgumentNullException("pettyCashRequestCommissionRepository");

            if (journalEntryPostingService == null)
                throw new ArgumentNullException("journalEntryPostingService");

            if (serviceBrokerConfigOptions == null)
                throw new ArgumentNullException("serviceBrokerConfigOptions");

            _dbContextScopeFactory = dbContextScopeFactory;
            _pettyCashRequestRepository = pettyCashRequestRepository;
            _pettyCashRequestCommissionRepository = pettyCashRequestCommissionRepository;
            _journalEntryPostingService = journalEntryPostingService;
            _serviceBrokerConfigOptions = serviceBrokerConfigOptions;
        }

        /// <summary>
        /// Adds the petty cash request transactional resource
        /// </summary>
        /// <param name="pettyCashRequestDTO">The petty cash request DTO.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>
        /// The result of the petty cash request
        /// </returns>
        public PettyCashRequestDTO AddNewPettyCashRequest(PettyCashRequestDTO pettyCashRequestDTO, ServiceHeader serviceHeader)
        {
            // A null DTO returns null without opening a scope or touching the database.
            if (pettyCashRequestDTO == null)
            {
                return null;
            }

            using (var scope = _dbContextScopeFactory.Create())
            {
                // Only branch, chart of account, amount, the two descriptions and reference come
                // from the DTO; its Id, status and voucher fields are not used to build the
                // entity.
                var pettyCashRequest = PettyCashRequestFactory.CreatePettyCashRequest(pettyCashRequestDTO.BranchId, pettyCashRequestDTO.ChartOfAccountId,
                                                                                      pettyCashRequestDTO.Amount, pettyCashRequestDTO.PrimaryDescription,
                                                                                      pettyCashRequestDTO.SecondaryDescription, pettyCashRequestDTO.Reference);
                // New requests always start as Processing, whatever status the DTO carries; the
                // authorization methods move them on to Authorized or Rejected.
                pettyCashRequest.Status = (byte)Enums.PettyCashRequestStatus.Processing;

                _pettyCashRequestRepository.Add(pettyCashRequest, serviceHeader);

                // The generated Id is copied back only when the save wrote at least one row;
                // otherwise the DTO keeps the Id it came with, and an empty Id makes the lookup
                // below return null.
                if (scope.SaveChanges(serviceHeader) > 0)
                {
                    pettyCashRequestDTO.Id = pettyCashRequest.Id;
                }
            }

            // The reload runs after the creation scope is disposed, in its own read-only scope, so
            // numbering works from the saved row; the returned DTO is this reloaded copy, not the
            // one passed in.
            var pettyCashRequestDb = FindPettyCashRequest(pettyCashRequestDTO.Id, serviceHeader);
            if (pettyCashRequestDb != null)
            {
                // This sets VoucherNumber and DocumentReferenceNumber on the reloaded DTO in
                // place, so the caller sees the new numbers; its bool result is ignored, so the
                // numbers are returned even when their save wrote nothing.
                UpdatePettyCashRequestDocumentReferenceNumber(pettyCashRequestDb, serviceHeader);
            }

            return pettyCashRequestDb;
        }

        /// <summary>
        /// Authorizes the petty cash request.
        /// </summary>
        /// <param name="pettyCashRequestDTO">The petty cash request.</param>
        /// <param name="pettyCashTransactionAuthOption">The petty cash transaction authentication option.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public bool AuthorizePettyCashRequest(PettyCashRequestDTO pettyCashRequestDTO, int pettyCashTransactionAuthOption, ServiceHeader serviceHeader)
        {
            if (pettyCashRequestDTO == null)
            {
                return false;
            }

            // Option values that are not defined members of the enum return false before any
            // database access.
            if (!Enum.IsDefined(typeof(Infrastructure.Crosscutting.Framework.Utils.PettyCashTransactionAuthOption), pettyCashTransactionAuthOption))
            {
                return false;
            }

            var result = false;
            using (var scope = _dbContextScopeFactory.Create())
            {
                // The entity is found by the DTO's Id; apart from that, only AuthorizationRemarks
                // is read from the DTO.
                var pettyCashRequest = _pettyCashRequestRepository.Get(pettyCashRequestDTO.Id, serviceHeader);
                if (pettyCashRequest != null && pettyCashRequest.Status != (byte)Enums.PettyCashRequestStatus.Paid)
                {
                    // Only Authorize and Reject change Status; any other defined option leaves
                    // Status as it was, but the remarks, user and time below are still recorded
                    // and saved.
                    switch ((Infrastructure.Crosscutting.Framework.Utils.PettyCashTransactionAuthOption)pettyCashTransactionAuthOption)
                    {
                        case Infrastructure.Crosscutting.Framework.Utils.PettyCashTransactionAuthOption.Authorize:
                            pettyCashRequest.Status = (byte)Enums.PettyCashRequestStatus.Authorized;
                            break;
                        case Infrastructure.Crosscutting.Framework.Utils.PettyCashTransactionAuthOption.Reject:
                            pettyCashRequest.Status = (byte)Enums.PettyCashRequestStatus.Rejected;
                            break;
                    }
                    pettyCashRequest.AuthorizationRemarks = pettyCashRequestDTO.AuthorizationRemarks;
                    pettyCashRequest.AuthorizedBy = serviceHeader.ApplicationUserName;
                    // Local server time is stored as the authorization time.
                    pettyCashRequest.AuthorizedDate = DateTime.Now;

                    // Returns true whenever the save does not fail, even if no rows changed. It
                    // returns false only when the request was not found, was already paid, or the
                    // input was refused.
                    result = (scope.SaveChanges(serviceHeader) >= 0);
                }
            }

            return result;
        }

        /// <summary>
        /// Authorize petty cash requests as a batch
        /// </summary>
        /// <param name="pettyCashRequestDTOs"></param>
        /// <param name="serviceHeader"></param>
        public bool AuthorizePettyCashRequests(List<PettyCashRequestDTO> pettyCashRequestDTOs, int pettyCashTransactionAuthOption, string authorizationRemarks, ServiceHeader serviceHeader)
        {
            // A null list returns false; an empty list still opens a scope and saves, and returns
            // true when that save does not fail.
            if (pettyCashRequestDTOs == null)
            {
                return false;
            }

            // All requests in the batch share this scope and one SaveChanges at the end, so their
            // changes are committed together.
            using (var scope = _dbContextScopeFactory.Create())
            {
                foreach (var pettyCashDTO in pettyCashRequestDTOs)
                {
                    var pettyCashRequestId = pettyCashDTO.Id;
                    // Empty ids, ids that are not found and paid requests are skipped without any
                    // error, so the result does not show how many requests were updated.
                    if (pettyCashRequestId == Guid.Empty)
                    {
                        continue;
                    }

                    var pettyCashRequest = _pettyCashRequestRepository.Get(pettyCashRequestId, serviceHeader);
                    if (pettyCashRequest != null && pettyCashRequest.Status != (byte)Enums.PettyCashRequestStatus.Paid)
                    {
                        // Here the option is not checked with Enum.IsDefined; a value that matches
                        // neither case leaves Status unchanged while remarks, user and date are
                        // still set.
                        switch ((Infrastructure.Crosscutting.Framework.Utils.PettyCashTransactionAuthOption)pettyCashTransactionAuthOption)
                        {
                            case Infrastructure.Crosscutting.Framework.Utils.PettyCashTransactionAuthOption.Authorize:
                                pettyCashRequest.Status = (byte)Enums.PettyCashRequestStatus.Authorized;
                                break;
                            case Infrastructure.Crosscutting.Framework.Utils.PettyCashTransactionAuthOption.Reject:
                                pettyCashRequest.Status = (byte)Enums.PettyCashRequestStatus.Rejected;
                                break;
                        }
                        // Every request in the batch gets the same remarks string, passed as a
                        // parameter, whereas the single-request method takes remarks from its DTO.
                        pettyCashRequest.AuthorizationRemarks = authorizationRemarks;
                        pettyCashRequest.AuthorizedBy = serviceHeader.ApplicationUserName;
                        pettyCashRequest.AuthorizedDate = DateTime.Now;
                    }
                }

                // As in the single-request method, any save that does not fail counts as success,
                // including one that writes no rows.
                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Pays the sundry petty cash request.
        /// </summary>
        /// <param name="pettyCashRequestDTO">The petty cash request DTO.</param>
        /// <param name="transactionModel">The transaction model.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public MediaDTO PaySundryPettyCashRequest(PettyCashRequestDTO pettyCashRequestDTO, TransactionModel transactionModel, List<TariffWrapper> tariffs, ServiceHeader serviceHeader)
        {
            // Stays null unless the bulk save reports written rows, so a null return covers both a
            // null DTO and a payment where nothing was saved.
            MediaDTO integrityHash = null;
            if (pettyCashRequestDTO == null)
            {
                return integrityHash;
            }

            var journals = new List<Journal>();

            // The stored request is read in its own read-only scope; its status is compared as an
            // int against Authorized.
            var persistedPettyCashRequest = FindPettyCashRequest(pettyCashRequestDTO.Id, serviceHeader);

            // Journals are built only for an Authorized request; otherwise the list stays empty
            // and is still handed to BulkSave below.
            if (persistedPettyCashRequest != null && persistedPettyCashRequest.Status == (int)Enums.PettyCashRequestStatus.Authorized)
            {
                // The remarks join a fixed prefix with the request's document reference number and
                // are attached to every double entry of this payment, the primary one and each
                // tariff one alike.
                var remarks = string.Concat("Petty Cash Req#", persistedPettyCashRequest.DocumentReferenceNumber);
                // The primary journal has no parent; the callback below relies on that null
                // ParentId to pick it out. Its amount is the transaction model's TotalValue, not
                // the request's Amount.
                var primaryJournal = JournalFactory.CreateJournal(parentId: null, postingPeriodId: transactionModel.PostingPeriodId,
                                                                  branchId: transactionModel.BranchId, journalNumberId: null,
                                                                  amount: transactionModel.TotalValue,
                                                                  primaryDescription: transactionModel.PrimaryDescription,
                                                                  secondaryDescription: transactionModel.SecondaryDescription, reference: transactionModel.Reference,
                                                                  moduleNavigationItemCode: transactionModel.ModuleNavigationItemCode, transactionCode: transactionModel.TransactionCode,
                                                                  valueDate: transactionModel.ValueDate, serviceHeader: serviceHeader);
                // Credit and debit accounts for the main entry come from the transaction model
                // rather than from the stored request.
                _journalEntryPostingService.PerformDoubleEntry(primaryJournal,
                                                               creditChartOfAccountId: transactionModel.CreditChartOfAccountId,
                                                               debitChartOfAccountId: transactionModel.DebitChartOfAccountId,
                                                               creditId: null, debitId: null, remarks: remarks);
                journals.Add(primaryJournal);

                // Each tariff adds a child journal whose ParentId is the primary journal's Id,
                // with the tariff's amount, description and GL accounts and the other fields taken
                // from the transaction model; for example, two tariffs give three journals in the
                // list.
                if (tariffs != null && tariffs.Any())
                {
                    tariffs.ForEach(item =>
                    {
                        var journal = JournalFactory.CreateJournal(parentId: primaryJournal.Id,
                                                                   postingPeriodId: transactionModel.PostingPeriodId,
                                                                   branchId: transactionModel.BranchId, journalNumberId: null,
                                                                   amount: item.Amount, primaryDescription: item.Description,
                                                                   secondaryDescription: transactionModel.SecondaryDescription,
                                                                   reference: transactionModel.Reference,
                                                                   moduleNavigationItemCode: transactionModel.ModuleNavigationItemCode, transactionCode: transactionModel.TransactionCode,
                                                                   valueDate: transactionModel.ValueDate, serviceHeader: serviceHeader);
                        _journalEntryPostingService.PerformDoubleEntry(journal,
                                                                       creditChartOfAccountId: item.CreditGLAccountId,
                                                                       debitChartOfAccountId: item.DebitGLAccountId,
                                                                       creditId: null, debitId: null, remarks: remarks);
                        journals.Add(journal);
                    });
                }
            }

            // The callback receives the bulk save's row count; the returned hash and the Paid
            // status are produced only inside it, when that count is positive, so a save with no
            // rows leaves the request Authorized and returns null.
            _journalEntryPostingService.BulkSave(serviceHeader, cb =>
            {
                if (cb.RowCount > 0)
                {
                    // The first journal without a ParentId is the primary one; its Id and
                    // IntegrityHash become the returned SKU and IntegrityHash, and the loop stops
                    // there.
                    foreach (Journal item in journals)
                    {
                        if (!item.ParentId.HasValue)
                        {
                            integrityHash = new MediaDTO
                            {
                                SKU = item.Id,
                                IntegrityHash = item.IntegrityHash
                            };
                            break;
                        }
                    }

                    // The Paid update uses a fresh writing scope opened after the journals are
                    // saved; its SaveChanges result is not checked, so the returned hash does not
                    // show whether Paid was recorded.
                    using (var scope = _dbContextScopeFactory.Create())
                    {
                        // The request is fetched again by the DTO's Id, and its status is not
                        // checked a second time before it is marked Paid.
                        var pettyCashRequest = _pettyCashRequestRepository.Get(pettyCashRequestDTO.Id, serviceHeader);
                        if (pettyCashRequest != null)
                        {
                            pettyCashRequest.Status = (byte)Enums.PettyCashRequestStatus.Paid;
                            pettyCashRequest.PaidBy = serviceHeader.ApplicationUserName;
                            pettyCashRequest.PaidDate = DateTime.Now;
                        }

                        scope.SaveChanges(serviceHeader);
                    }
                }
            }, journals);

            // The value was assigned inside the callback through the captured variable, so it
            // reflects what happened during BulkSave.
            return integrityHash;
        }

        /// <summary>
        /// Finds the petty cash requests.
        /// </summary>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public List<PettyCashRequestDTO> FindPettyCashRequests(ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var pettyCashRequests = _pettyCashRequestRepository.GetAll(serviceHeader);
                // When no requests exist, this returns null rather than an empty list, so callers
                // must handle null.
                if (pettyCashRequests != null && pettyCashRequests.Any())
                {
                    return pettyCashRequests.ProjectedAsCollection<PettyCashRequestDTO>();
                }

                return null;
            }
        }

        /// <summary>
        /// Finds the petty cash requests.
        /// </summary>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <param name="status">The status.</param>
        /// <param name="text">The text.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public PageCollectionInfo<PettyCashRequestDTO> FindPettyCashRequests(DateTime startDate, DateTime endDate,  int status, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            int itemCount = 0;

            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                // The specification combines the date range, status and free text; the way status
                // and text are matched is set by that specification.
                var criteria = PettyCashRequestSpecifications.PettyCashRequestWithDateRangeAndFullText(startDate, endDate, status, text);
                var fetchingProperties = new List<string> { "SequentialId" };

                // ItemsCount is the total number of matches across all pages, while PageCollection
                // holds only the rows for the requested page.
                PageCollectionInfo<PettyCashRequest> page = _pettyCashRequestRepository.AllMatchingPaged(criteria, pageIndex, pageSize, fetchingProperties, true, serviceHeader);
                if (page != null)
                {
                    List<PettyCashRequestDTO> pettyCashRequests = page.PageCollection.ProjectedAsCollection<PettyCashRequestDTO>();
                    itemCount = page.ItemsCount;

                    return new PageCollectionInfo<PettyCashRequestDTO> { PageCollection = pettyCashRequests, ItemsCount = itemCount };
                }

                // A null page from the repository gives a null result, not an empty page.
                return null;
            }
        }

        /// <summary>
        /// Finds the petty cash requests.
        /// </summary>
        /// <param name="branchIds">The branch ids.</param>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <param name="status">The status.</param>
        /// <param name="text">The text.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public PageCollectionInfo<PettyCashRequestDTO> FindPettyCashRequests(List<Guid> branchIds, DateTime startDate, DateTime endDate, int status, string text, 
                                                                             int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {

            // A null or empty branch list returns null without querying, so leaving out the branch
            // filter yields no results rather than all branches.
            if (branchIds == null || !branchIds.Any())
            {
                return null;
            }

            int itemCount = 0;

            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                // The branch list is turned into an array for the specification, which limits
                // matches to those branches on top of the date, status and text filters.
                var criteria = PettyCashRequestSpecifications.PettyCashRequestWithDateRangeAndFullText(startDate, endDate, status, text, branchIds.ExtendedToArray());
                var fetchingProperties = new List<string> { "SequentialId" };

                PageCollectionInfo<PettyCashRequest> page = _pettyCashRequestRepository.AllMatchingPaged(criteria, pageIndex, pageSize, fetchingProperties, true, serviceHeader);
                if (page != null)
                {
                    List<PettyCashRequestDTO> pettyCashRequests = page.PageCollection.ProjectedAsCollection<PettyCashRequestDTO>();
                    itemCount = page.ItemsCount;

                    return new PageCollectionInfo<PettyCashRequestDTO> { PageCollection = pettyCashRequests, ItemsCount = itemCount };
                }

                return null;
            }
        }

        /// <summary>
        /// Finds the petty cash requests.
        /// </summary>
        /// <param name="branchId">The branch identifier.</param>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <param name="status">The status.</param>
        /// <param name="text">The text.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public PageCollectionInfo<PettyCashRequestDTO> FindPettyCashRequests(Guid branchId, DateTime startDate, DateTime endDate, int status, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            // Stays null when the paged query returns null; in that case the computed total is
            // dropped as well.
            PageCollectionInfo<PettyCashRequestDTO> pageCollection = null;

            int itemCount = 0;
            // The total is the sum of Amount over every matching request, not only the current
            // page; for example, three matches of 100, 250 and 50 give 400 even with a page size
            // of 2.
            decimal totalApportioned = 0;
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var criteria = PettyCashRequestSpecifications.PettyCashRequestWithBranchIdAndDateRangeAndFullText(branchId, startDate, endDate, status, text);

                // Because the paged query sits in finally, it runs even when the summary query
                // throws, but that exception still leaves the method afterwards and the page built
                // here is not returned.
                try
                {
                    // Matches are projected to the summary DTO, from which only Amount is read to
                    // build the total.
                    var pettyCashRequestCollection = _pettyCashRequestRepository.AllMatching<PettyCashRequestSummaryDTO>(criteria, serviceHeader);
                    if (pettyCashRequestCollection != null && pettyCashRequestCollection.Any())
                    {
                        totalApportioned = pettyCashRequestCollection.Sum(x => x.Amount);
                    }

                }
                finally
                {
                    var fetchingProperties = new List<string> { "SequentialId" };

                    PageCollectionInfo<PettyCashRequest> page = _pettyCashRequestRepository.AllMatchingPaged(criteria, pageIndex, pageSize, fetchingProperties, true, serviceHeader);
                    if (page != null)
                    {
                        List<PettyCashRequestDTO> pettyCashRequests = page.PageCollection.ProjectedAsCollection<PettyCashRequestDTO>();
                        itemCount = page.ItemsCount;

                        pageCollection = new PageCollectionInfo<PettyCashRequestDTO>
                        {
                            PageCollection = pettyCashRequests,
                            ItemsCount = itemCount,
                            TotalApportioned = totalApportioned
                        };
                    }
                }
            }

            return pageCollection;
        }

        /// <summary>
        /// Finds the petty cash request.
        /// </summary>
        /// <param name="pettyCashRequestId">The petty cash request identifier.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public PettyCashRequestDTO FindPettyCashRequest(Guid pettyCashRequestId, ServiceHeader serviceHeader)
        {
            // An empty Guid returns null without opening a scope.
            if (pettyCashRequestId == Guid.Empty)
            {
                return null;
            }

            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var pettyCashRequest = _pettyCashRequestRepository.Get(pettyCashRequestId, serviceHeader);
                if (pettyCashRequest != null)
                {
                    // The entity is projected to its DTO while the read-only scope is still open.
                    return pettyCashRequest.ProjectedAs<PettyCashRequestDTO>();
                }
                return null;
            }
        }

        /// <summary>
        /// Finds the commissions.
        /// </summary>
        /// <param name="pettyCashRequestId">The petty cash request identifier.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public List<CommissionDTO> FindCommissions(Guid pettyCashRequestId, ServiceHeader serviceHeader)
        {
            // An empty Guid returns null without opening a scope.
            if (pettyCashRequestId == Guid.Empty)
            {
                return null;
            }

            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var criteria = PettyCashRequestCommissionSpecifications.PettyCashRequestCommissionWithPettyCashRequestId(pettyCashRequestId);
                var pettyCashRequestCommissions = _pettyCashRequestCommissionRepository.AllMatching(criteria, serviceHeader);
                if (pettyCashRequestCommissions != null)
                {
                    // Each link row is projected to its DTO and only its Commission is kept; a
                    // request with no links gives an empty list, not null.
                    return pettyCashRequestCommissions.ProjectedAsCollection<PettyCashRequestCommissionDTO>().Select(p => p.Commission).ToList();
                }

                return null;
            }
        }

        /// <summary>
        /// Updates the commissions.
        /// </summary>
        /// <param name="pettyCashRequestId">The petty cash request id.</param>
        /// <param name="commissions">The commissions.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        public bool UpdateCommissions(Guid pettyCashRequestId, List<CommissionDTO> commissions, ServiceHeader serviceHeader)
        {

            // A null list returns false; an empty list is allowed and removes all of the request's
            // existing commission links.
            if (commissions == null)
            {
                return false;
            }

            using (var scope = _dbContextScopeFactory.Create())
            {
                // An unknown request Id returns false and changes nothing.
                var pettyCashRequest = _pettyCashRequestRepository.Get(pettyCashRequestId, serviceHeader);
                if (pettyCashRequest != null)
                {
                    var criteria = PettyCashRequestCommissionSpecifications.PettyCashRequestCommissionWithPettyCashRequestId(pettyCashRequestId);
                    var pettyCashRequestCommissions = _pettyCashRequestCommissionRepository.AllMatching(criteria, serviceHeader);
                    if (pettyCashRequestCommissions != null)
                    {
                        //we have set sometime, first remove them and re-add with the new items
                        pettyCashRequestCommissions.ForEach(x => _pettyCashRequestCommissionRepository.Remove(x, serviceHeader));
                    }

                    // One link row is added per list entry, repeated entries included, using each
                    // commission's Id.
                    if (commissions.Any())
                    {
                        foreach (var commission in commissions)
                        {
                            var pettyCashCommission = PettyCashRequestCommissionFactory.CreatePettyCashRequestCommission(pettyCashRequest.Id, commission.Id);
                            _pettyCashRequestCommissionRepository.Add(pettyCashCommission, serviceHeader);
                        }
                    }

                    // The removals and additions are saved in one SaveChanges, so the replacement
                    // is committed together; a save that does not fail counts as success even with
                    // no rows written.
                    return scope.SaveChanges(serviceHeader) >= 0;
                }
                return false;
            }
        }

        /// <summary>
        /// Updates the petty cash request reference number.
        /// </summary>
        /// <param name="pettyCashRequestDTO">The petty cash request DTO.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        private bool UpdatePettyCashRequestDocumentReferenceNumber(PettyCashRequestDTO pettyCashRequestDTO, ServiceHeader serviceHeader)
        {
            // True only when the save below writes at least one row.
            var result = false;
            if (pettyCashRequestDTO == null)
            {
                return result;
            }

            using (var scope = _dbContextScopeFactory.Create())
            {
                // The next voucher number is the highest VoucherNumber already in the same branch
                // plus one, with ISNULL making it 1 for a branch that has none; for example, a
                // highest of 41 gives 42. The table name is built from TablePrefix and the
                // repository's pluralized name, the branch is passed as a SQL parameter, and the
                // result is cast to short.
                pettyCashRequestDTO.VoucherNumber = (short)_pettyCashRequestRepository.DatabaseSqlQuery<int>(string.Format(
                            @"SELECT ISNULL(MAX(VoucherNumber),0) + 1 AS Expr1 
                          FROM {0}{1} 
                          WHERE (BranchId = @BranchId)", DefaultSettings.Instance.TablePrefix, _pettyCashRequestRepository.Pluralize()), serviceHeader,
                            new[] { new System.Data.SqlClient.SqlParameter("BranchId", pettyCashRequestDTO.BranchId) }).FirstOrDefault();

                // The reference number is generated only after VoucherNumber has been set on the
                // DTO; both values are then copied onto the entity below.
                pettyCashRequestDTO.GenerateDocumentReferenceNumber(_serviceBrokerConfigOptions, serviceHeader);

                // The entity is fetched in this writing scope so the new numbers are tracked and
                // saved; if it is missing, nothing is written and the result is false, although
                // the DTO already holds the numbers.
                var pettyCashRequest = _pettyCashRequestRepository.Get(pettyCashRequestDTO.Id, serviceHeader);
                if (pettyCashRequest != null)
                {
                    pettyCashRequest.VoucherNumber = pettyCashRequestDTO.VoucherNumber;
                    pettyCashRequest.DocumentReferenceNumber = pettyCashRequestDTO.DocumentReferenceNumber;
                }

                result = scope.SaveChanges(serviceHeader) > 0;
            }

            return result;
        }
    }
}
