/*
 * Manages petty cash requisitions through their life cycle and serves queries over them as DTOs. A
 * new request is saved as Pending, then given a per-cashier voucher number and a document
 * reference. Authorization moves it to Approved or Rejected. Payment posts a double-entry journal
 * for an Approved request and marks it Completed once the bulk save reports written rows. Each
 * write opens its own scope from the injected factory and each read uses a read-only scope, so
 * AddNewPettyCashRequisition runs three scopes in turn: save, reload, then numbering.
 */
#region

using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Application.MainBoundedContext.FrontOfficeModule.Extensions;
using Application.MainBoundedContext.Services;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.PettyCashRequisitionAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Utils;
using Infrastructure.Crosscutting.Framework.Configuration;
using Valrezo.EntityFramework.Interfaces;

#endregion

namespace Application.MainBoundedContext.FrontOfficeModule.Services
{
    /// <summary>
    /// Holds no per-call state; every method works only through the four injected collaborators,
    /// which the constructor requires to be non-null.
    /// </summary>
    public class PettyCashRequisitionAppService : IPettyCashRequisitionAppService
    {
        /// <summary>
        /// Creates the unit-of-work scopes; every repository call below runs inside one of them,
        /// writable or read-only.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<PettyCashRequisition> _pettyCashRequisitionRepository;
        /// <summary>
        /// Attaches double entries to journals and bulk-saves them for
        /// PaySundryPettyCashRequisition.
        /// </summary>
        private readonly IJournalEntryPostingService _journalEntryPostingService;
        /// <summary>
        /// Passed to GenerateDocumentReferenceNumber when a new request is numbered.
        /// </summary>
        private readonly IServiceBrokerConfigOptions _serviceBrokerConfigOptions;

        public PettyCashRequisitionAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<PettyCashRequisition> pettyCashRequisitionRepository,
            IJournalEntryPostingService journalEntryPostingService,
            IServiceBrokerConfigOptions serviceBrokerConfigOptions)
        {
            if (dbContextScopeFactory == null) throw new ArgumentNullException(nameof(dbContextScopeFactory));
            if (pettyCashRequisitionRepository == null) throw new ArgumentNullException(nameof(pettyCashRequisitionRepository));
            if (journalEntryPostingService == null) throw new ArgumentNullException(nameof(journalEntryPostingService));
            if (serviceBrokerConfigOptions == null) throw new ArgumentNullException(nameof(serviceBrokerConfigOptions));

            _dbContextScopeFactory = dbContextScopeFactory;
            _pettyCashRequisitionRepository = pettyCashRequisitionRepository;
            _journalEntryPostingService = journalEntryPostingService;
            _serviceBrokerConfigOptions = serviceBrokerConfigOptions;
        }

        #region Implementation of IPettyCashRequisitionAppService

        /// <summary>
        /// Returns null for null input; otherwise returns a freshly loaded DTO whose VoucherNumber
        /// and DocumentReferenceNumber were set during numbering, or null if the saved row cannot
        /// be found again.
        /// </summary>
        public PettyCashRequisitionDTO AddNewPettyCashRequisition(PettyCashRequisitionDTO pettyCashRequisitionDTO,
            ServiceHeader serviceHeader)
        {
            if (pettyCashRequisitionDTO == null) return null;

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                var pettyCashRequisition = PettyCashRequisitionFactory.CreatePettyCashRequisition(
                    pettyCashRequisitionDTO.PettyCashierId,
                    pettyCashRequisitionDTO.Amount,
                    pettyCashRequisitionDTO.PrimaryDescription,
                    pettyCashRequisitionDTO.SecondaryDescription, pettyCashRequisitionDTO.Reference);

                // Status is forced to Pending whatever the incoming DTO holds, so a new request
                // always starts the approval cycle.
                pettyCashRequisition.Status = (byte) GeneralStatus.Pending;

                _pettyCashRequisitionRepository.Add(pettyCashRequisition, serviceHeader);

                // The generated Id is copied back only when the save wrote rows; otherwise the DTO
                // keeps its incoming Id, and an empty Id makes the following lookup return null.
                if (dbContextScope.SaveChanges(serviceHeader) > 0) pettyCashRequisitionDTO.Id = pettyCashRequisition.Id;
            }

            // The reload runs after the write scope has been disposed, so numbering works on the
            // persisted row rather than the in-memory entity.
            PettyCashRequisitionDTO pettyCashRequisitionForReference =
                FindPettyCashRequisition(pettyCashRequisitionDTO.Id, serviceHeader);

            if (pettyCashRequisitionForReference != null)
                UpdatePettyCashRequisitionDocumentReferenceNumber(pettyCashRequisitionForReference, serviceHeader);

            return pettyCashRequisitionForReference;
        }

        /// <summary>
        /// Returns false for null input, for an option value not defined in
        /// PettyCashTransactionAuthOption, and for a missing or Completed request.
        /// </summary>
        public bool AuthorizePettyCashRequisition(PettyCashRequisitionDTO pettyCashRequisitionDTO,
            int pettyCashTransactionAuthOption,
            ServiceHeader serviceHeader)
        {
            var authorizePettyCashRequisitionSuccessful = false;
            if (pettyCashRequisitionDTO == null ||
                !Enum.IsDefined(typeof(PettyCashTransactionAuthOption), pettyCashTransactionAuthOption))
                return false;
            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                PettyCashRequisition pettyCashRequisition =
                    _pettyCashRequisitionRepository.Get(pettyCashRequisitionDTO.Id, serviceHeader);
                if (pettyCashRequisition != null &&
                    pettyCashRequisition.Status != (byte) GeneralStatus.Completed)
                {
                    // Only Approve and Reject change Status; any other defined option leaves it as
                    // it was, but the remarks, user and date below are still written.
                    switch ((PettyCashTransactionAuthOption) pettyCashTransactionAuthOption)
                    {
                        case PettyCashTransactionAuthOption.Approve:
                            pettyCashRequisition.Status = (byte) GeneralStatus.Approved;
                            break;
                        case PettyCashTransactionAuthOption.Reject:
                            pettyCashRequisition.Status = (byte) GeneralStatus.Rejected;
                            break;
                    }
                    pettyCashRequisition.AuthorizationRemarks = pettyCashRequisitionDTO.AuthorizationRemarks;
                    pettyCashRequisition.AuthorizedBy = serviceHeader.ApplicationUserName;
                    // Uses local server time, as PaySundryPettyCashRequisition does for PaidDate.
                    pettyCashRequisition.AuthorizedDate = DateTime.Now;

                    // Counts any non-negative SaveChanges result as success, so an unchanged row
                    // still reports true. False means the request was not found or was already
                    // Completed.
                    authorizePettyCashRequisitionSuccessful = (dbContextScope.SaveChanges(serviceHeader) >= 0);
                }
            }

            return authorizePettyCashRequisitionSuccessful;
        }

        /// <summary>
        /// Applies one option and one remark to every listed request in a single scope and saves
        /// once. Empty ids, ids that are not found and Completed requests are skipped without
        /// error.
        /// </summary>
        public bool AuthorizePettyCashRequisitions(List<PettyCashRequisitionDTO> pettyCashRequisitionDTOs,
            int pettyCashTransactionAuthOption,
            string authorizationRemarks,
            ServiceHeader serviceHeader)
        {
            // A null list returns false, but an empty list still reaches SaveChanges and returns
            // true.
            if (pettyCashRequisitionDTOs == null) return false;
            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                foreach (PettyCashRequisitionDTO identity in pettyCashRequisitionDTOs)
                    if (identity.Id != Guid.Empty)
                    {
                        PettyCashRequisition pettyCashRequisition = _pettyCashRequisitionRepository.Get(
                            identity.Id,
                            serviceHeader);

                        if (pettyCashRequisition != null &&
                            pettyCashRequisition.Status != (byte) GeneralStatus.Completed)
                        {
                            // The option is not checked against the enum here, so an undefined
                            // value matches no case and only the remarks, user and date are
                            // updated.
                            switch ((PettyCashTransactionAuthOption) pettyCashTransactionAuthOption)
                            {
                                case PettyCashTransactionAuthOption.Approve:
                                    pettyCashRequisition.Status = (byte) GeneralStatus.Approved;
                                    break;
                                case PettyCashTransactionAuthOption.Reject:
                                    pettyCashRequisition.Status = (byte) GeneralStatus.Rejected;
                                    break;
                            }

                            // All updated requests share the one remark passed in; any
                            // AuthorizationRemarks on the DTOs are ignored.
                            pettyCashRequisition.AuthorizationRemarks = authorizationRemarks;
                            pettyCashRequisition.AuthorizedBy = serviceHeader.ApplicationUserName;
                            pettyCashRequisition.AuthorizedDate = DateTime.Now;
                        }
                    }
                // One SaveChanges covers every request changed in the loop, so they are persisted
                // together in this scope.
                return (dbContextScope.SaveChanges(serviceHeader) >= 0);
            }
        }


        /// <summary>
        /// Returns the SKU and integrity hash of the posted journal, or null when the DTO is null,
        /// the request is missing or not Approved, or the bulk save reports no rows.
        /// </summary>
        public MediaDTO PaySundryPettyCashRequisition(PettyCashRequisitionDTO pettyCashRequisitionDTO, TransactionModel transactionModel, ServiceHeader serviceHeader)
        {
            MediaDTO integrityHash = null;

            if (pettyCashRequisitionDTO == null) return integrityHash;

            PettyCashRequisition storedPettyCashRequisition;

            // The stored request is read in a short read-only scope; the status change later
            // happens in a separate writable scope inside the save callback.
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                storedPettyCashRequisition = _pettyCashRequisitionRepository.Get(
                    pettyCashRequisitionDTO.Id,
                    serviceHeader);
            }

            var journals = new List<Journal>();
            // Only an Approved request produces a journal. A Pending, Rejected or Completed one
            // leaves the list empty.
            if (storedPettyCashRequisition != null &&
                storedPettyCashRequisition.Status == (byte) GeneralStatus.Approved)
            {
                // For example, reference "PCR-0007" gives "Petty Cash Requisition#PCR-0007". It
                // becomes the description passed to PerformDoubleEntry, while the journal header
                // keeps the transaction model's own PrimaryDescription.
                string primaryDescription = string.Concat("Petty Cash Requisition#",
                    storedPettyCashRequisition.DocumentReferenceNumber);

                // Amount, period, branch, codes and value date all come from transactionModel, not
                // from the stored request, so the posted value is TotalValue even if it differs
                // from the requisition Amount.
                Journal journal = JournalFactory.CreateJournal(null, 
                    transactionModel.PostingPeriodId,
                    transactionModel.BranchId,
                    null,
                    transactionModel.TotalValue,
                    transactionModel.PrimaryDescription, 
                    transactionModel.SecondaryDescription, 
                    transactionModel.Reference, 
                    transactionModel.ModuleNavigationItemCode, 
                    transactionModel.TransactionCode, 
                    transactionModel.ValueDate, 
                    serviceHeader);

                // The credit and debit account ids come from transactionModel, and the entry is
                // attached to this journal before it is queued for the bulk save.
                _journalEntryPostingService.PerformDoubleEntry(journal, 
                    transactionModel.CreditChartOfAccountId,
                    transactionModel.DebitChartOfAccountId, 
                    null, 
                    null, 
                    primaryDescription);
                
                journals.Add(journal);
            }
           
            // BulkSave is called even when no journal was queued. Whether the request is marked
            // Completed depends only on the RowCount the callback receives.
            _journalEntryPostingService.BulkSave(serviceHeader, cb =>
            {
                if (cb.RowCount > 0)
                {
                    foreach (Journal journal in journals)
                    {
                        // The first journal without a ParentId is taken as the result and the loop
                        // stops. With one journal built above, that is normally the journal
                        // created here.
                        if (!journal.ParentId.HasValue)
                        {
                            integrityHash = new MediaDTO()
                            {
                                SKU = journal.Id,
                                IntegrityHash = journal.IntegrityHash
                            };
                            break;
                        }
                    }
                        
                    // The request is reloaded by the DTO's Id in a fresh writable scope, so the
                    // Completed status is saved only after the journals were written.
                    using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
                    {
                        PettyCashRequisition pettyCashRequisition = _pettyCashRequisitionRepository.Get(
                            pettyCashRequisitionDTO.Id,
                            serviceHeader);

                        if (pettyCashRequisition != null)
                        {
                            // Completed blocks any later authorization of this request, because
                            // both authorize methods skip Completed rows.
                            pettyCashRequisition.Status = (byte) GeneralStatus.Completed;
                            pettyCashRequisition.PaidBy = serviceHeader.ApplicationUserName;
                            pettyCashRequisition.PaidDate = DateTime.Now;
                        }

                        dbContextScope.SaveChanges(serviceHeader);
                    }
                }
            }, journals);

            // Holds whatever the callback assigned; it stays null if the callback did not set it
            // before this point.
            return integrityHash;
        }

        /// <summary>
        /// Returns null, not an empty list, when the repository yields nothing.
        /// </summary>
        public List<PettyCashRequisitionDTO> FindPettyCashRequisitions(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                List<PettyCashRequisition> pettyCashRequisitions = _pettyCashRequisitionRepository.GetAll(serviceHeader);

                return pettyCashRequisitions != null && pettyCashRequisitions.Any()
                    ? pettyCashRequisitions.ProjectedAsCollection<PettyCashRequisitionDTO>()
                    : null;
            }
        }

        /// <summary>
        /// Filters by date range, status and text, then sorts by SequentialId and pages the result.
        /// Null from the repository gives a null result.
        /// </summary>
        public PageCollectionInfo<PettyCashRequisitionDTO> FindPettyCashRequisitions(DateTime startDate, DateTime endDate,
            int status, string text,
            int pageIndex, int pageSize,
            ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                Specification<PettyCashRequisition> specification = PettyCashRequisitionSpecifications.
                    PettyCashRequisitionWithDateRangeAndFullText(startDate, endDate, status, text);
                ISpecification<PettyCashRequisition> spec = specification;

                // SequentialId is the only sort key, so pages follow insertion sequence in the
                // direction chosen by orderByDirection.
                var pettyCashRequisitionSequentialOrder = new List<string>
                {
                    "SequentialId"
                };

                PageCollectionInfo<PettyCashRequisition> pagedPettyCashRequisitions =
                    _pettyCashRequisitionRepository.AllMatchingPaged(spec, pageIndex, pageSize,
                        pettyCashRequisitionSequentialOrder, orderByDirection: true, serviceHeader);

                if (pagedPettyCashRequisitions != null)
                {
                    List<PettyCashRequisitionDTO> pettyCashRequisitions =
                        pagedPettyCashRequisitions.PageCollection.ProjectedAsCollection<PettyCashRequisitionDTO>();

                    // ItemsCount is copied from the repository's paged result alongside the
                    // projected page.
                    int count = pagedPettyCashRequisitions.ItemsCount;

                    return new PageCollectionInfo<PettyCashRequisitionDTO>
                    {
                        PageCollection = pettyCashRequisitions,
                        ItemsCount = count
                    };
                }
            }

            return null;
        }


        /// <summary>
        /// Same as the unfiltered overload, but restricted to the given branches. A null or empty
        /// branch list returns null instead of an unfiltered page.
        /// </summary>
        public PageCollectionInfo<PettyCashRequisitionDTO> FindPettyCashRequisitions(List<Guid> branchIds,
            DateTime startDate, DateTime endDate,
            int status, string text,
            int pageIndex, int pageSize,
            ServiceHeader serviceHeader)
        {
            if (branchIds == null || !branchIds.Any()) return null;
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                Specification<PettyCashRequisition> specification = PettyCashRequisitionSpecifications.
                    PettyCashRequisitionWithDateRangeAndFullText(startDate, endDate, status, text,
                        branchIds.ExtendedToArray());
                ISpecification<PettyCashRequisition> spec = specification;

                var pettyCashRequisitionSequentialOrder = new List<string>
                {
                    "SequentialId"
                };

                PageCollectionInfo<PettyCashRequisition> pagedPettyCashRequisitions =
                    _pettyCashRequisitionRepository.AllMatchingPaged(spec, pageIndex, pageSize,
                        pettyCashRequisitionSequentialOrder, orderByDirection: true, serviceHeader);

                if (pagedPettyCashRequisitions != null)
                {
                    List<PettyCashRequisitionDTO> pettyCashRequisitions =
                        pagedPettyCashRequisitions.PageCollection.ProjectedAsCollection<PettyCashRequisitionDTO>();

                    int count = pagedPettyCashRequisitions.ItemsCount;

                    return new PageCollectionInfo<PettyCashRequisitionDTO>
                    {
                        PageCollection = pettyCashRequisitions,
                        ItemsCount = count
                    };
                }
            }

            return null;
        }

        /// <summary>
        /// Pages a cashier's requests and also reports TotalApportioned, the sum of Amount over
        /// every matching request, not just the current page.
        /// </summary>
        public PageCollectionInfo<PettyCashRequisitionDTO> FindPettyCashRequisitions(Guid pettyCashierId,
            DateTime startDate, DateTime endDate,
            int status, string text,
            int pageIndex, int pageSize,
            ServiceHeader serviceHeader)
        {
            PageCollectionInfo<PettyCashRequisitionDTO> pageCollectionInfo = null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                Specification<PettyCashRequisition> specification = PettyCashRequisitionSpecifications.
                    PettyCashRequisitionWithPettyCashierIdAndDateRangeAndFullText(pettyCashierId, startDate, endDate,
                        status, text);
                ISpecification<PettyCashRequisition> spec = specification;

                // Stays 0 when nothing matches. For example, matches of 100, 250 and 50 give 400
                // even with a page size of 2.
                decimal totalApportioned = 0;
                try
                {
                    // The same specification runs twice: once projected to summary DTOs for the
                    // total, and once paged below.
                    var pettyCashRequisitionSummaryItems =
                        _pettyCashRequisitionRepository.AllMatching<PettyCashRequisitionSummaryDTO>(spec,
                            serviceHeader);

                    if (pettyCashRequisitionSummaryItems != null && pettyCashRequisitionSummaryItems.Any())
                        totalApportioned = pettyCashRequisitionSummaryItems.Sum(x => x.Amount);
                }
                finally
                {
                    // The paged query sits in the finally block, so it runs whether or not the
                    // summary query succeeds. An exception from the summary still propagates
                    // afterwards.
                    var pettyCashRequisitionSequentialOrder = new List<string>
                    {
                        "SequentialId"
                    };

                    PageCollectionInfo<PettyCashRequisition> pagedPettyCashRequisitions =
                        _pettyCashRequisitionRepository.AllMatchingPaged(spec, pageIndex, pageSize,
                            pettyCashRequisitionSequentialOrder, orderByDirection: true, serviceHeader);

                    if (pagedPettyCashRequisitions != null)
                    {
                        List<PettyCashRequisitionDTO> pettyCashRequisitions =
                            pagedPettyCashRequisitions.PageCollection.ProjectedAsCollection<PettyCashRequisitionDTO>();

                        int count = pagedPettyCashRequisitions.ItemsCount;

                        // Unlike the other paged overloads, this one fills TotalApportioned. It
                        // returns null when the paged query yields null.
                        pageCollectionInfo = new PageCollectionInfo<PettyCashRequisitionDTO>
                        {
                            PageCollection = pettyCashRequisitions,
                            ItemsCount = count,
                            TotalApportioned = totalApportioned
                        };
                    }
                }
            }

            return pageCollectionInfo;
        }

        /// <summary>
        /// An empty Guid returns null without querying.
        /// </summary>
        public PettyCashRequisitionDTO FindPettyCashRequisition(Guid pettyCashRequisitionId, ServiceHeader serviceHeader)
        {
            if (pettyCashRequisitionId != Guid.Empty)
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    PettyCashRequisition pettyCashRequisition = _pettyCashRequisitionRepository.Get(
                        pettyCashRequisitionId, serviceHeader);

                    return pettyCashRequisition != null
                        ? pettyCashRequisition.ProjectedAs<PettyCashRequisitionDTO>()
                        : null;
                }

            return null;
        }

        /// <summary>
        /// Gives the request the next voucher number for its cashier and a document reference built
        /// from it, writes both to the stored row, and returns true only when that save changed
        /// rows. It also mutates the passed DTO, which is why AddNewPettyCashRequisition's return
        /// value carries the new numbers.
        /// </summary>
        private bool UpdatePettyCashRequisitionDocumentReferenceNumber(
            PettyCashRequisitionDTO pettyCashRequisitionDTO,
            ServiceHeader serviceHeader)
        {
            var response = false;

            if (pettyCashRequisitionDTO == null) return false;

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                // The number is the cashier's highest VoucherNumber plus one, with ISNULL turning
                // "no rows" into 0. For example, existing 1, 2 and 5 give 6, and a first request
                // gives 1. The table name comes from the configured prefix plus the pluralized
                // entity name, while the cashier id is passed as a SQL parameter. The result is
                // narrowed to short.
                pettyCashRequisitionDTO.VoucherNumber = (short) _pettyCashRequisitionRepository.DatabaseSqlQuery<int>(
                    $@"SELECT ISNULL(MAX(VoucherNumber),0) + 1 AS Expr1 
                          FROM {DefaultSettings.Instance.TablePrefix}{_pettyCashRequisitionRepository.Pluralize()} 
                          WHERE (PettyCashierId = @PettyCashierId)",
                    serviceHeader,
                    new SqlParameter("PettyCashierId", pettyCashRequisitionDTO.PettyCashierId)).FirstOrDefault();

                // Runs after VoucherNumber is set on the DTO. Its output is read back from
                // DocumentReferenceNumber below.
                pettyCashRequisitionDTO.GenerateDocumentReferenceNumber(_serviceBrokerConfigOptions, serviceHeader);

                PettyCashRequisition pettyCashRequisition =
                    _pettyCashRequisitionRepository.Get(pettyCashRequisitionDTO.Id, serviceHeader);

                if (pettyCashRequisition != null)
                {
                    // Both values are copied from the DTO onto the tracked entity so the single
                    // SaveChanges persists them together.
                    pettyCashRequisition.VoucherNumber = pettyCashRequisitionDTO.VoucherNumber;
                    pettyCashRequisition.DocumentReferenceNumber =
                        pettyCashRequisitionDTO.DocumentReferenceNumber;
                }

                response = dbContextScope.SaveChanges(serviceHeader) > 0;
            }

            return response;
        }

        #endregion
    }
}
