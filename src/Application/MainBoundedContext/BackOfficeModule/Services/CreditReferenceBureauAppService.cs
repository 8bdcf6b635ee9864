/*
 * Keeps the records of credit bureau lookups and of data submissions to the bureau, and gives them
 * back as DTOs. A lookup starts in an Add method. The Add method builds the entity through its
 * factory, saves it in a write scope and projects it to a DTO. Only after the scope is disposed
 * does it pass the new Id to the broker for a wallet charge. Wallet replies and callbacks come
 * back through the Update…ThirdPartyWalletResponse methods, which set Successful or Failed and, on
 * success, call the broker again. The Sync methods write the bureau's answer onto the stored row
 * and mark it Completed. Finders open read-only scopes and return null for an empty Id or a null
 * repository result.
 */
#region Using Directives

using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Linq.Expressions;
using System.Collections.Generic;

using Newtonsoft.Json;

using Valrezo.EntityFramework.Interfaces;

using Application.Seedwork;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.Services;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Infrastructure.Crosscutting.Framework.Extensions;
using Application.MainBoundedContext.DTO.BackOfficeModule;


using Domain.MainBoundedContext.BackOfficeModule.Aggregates.ConsumerScoreQueryAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditInformationQueryAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditReportQueryAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.DelinquencyStatusQueryAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.IdentityScrubQueryAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.IdentityVerificationQueryAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditInformationQueryEntryAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditInformationQueryGuarantorAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditInformationQueryMonthlyScoreAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditInformationQueryStakeholderAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditInformationQueryAccountHistoryAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditInformationQueryMetroScoreTrendAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditReferenceBureauDataSubmissionAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditReferenceBureauDataSubmissionHistoryAgg;

#endregion

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    /// <summary>
    /// Holds nothing but the readonly dependencies handed to the constructor, so no state is shared
    /// between calls. Each public method opens its own scope from the factory, works through the
    /// repositories inside that scope, and reaches the broker or media service only through the two
    /// injected services.
    /// </summary>
    public class CreditReferenceBureauAppService : ICreditReferenceBureauAppService
    {
        #region Privates

        /// <summary>
        /// Source of every unit of work in this class. Write paths call Create() and end with
        /// SaveChangesAsync on the returned scope. Read paths call CreateReadOnly() and never save.
        /// Every repository call below sits inside one of these using blocks, and the block's end
        /// disposes the scope before any broker call is made.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;

        /// <summary>
        /// Receives entity Ids after a save. The Add methods call ProcessChargeWalletRequests. The
        /// wallet-response methods call ProcessCreditReferenceBureauQueries, and only after a
        /// successful callback. AddNewCreditReferenceBureauDataSubmissionHistoryAsync calls
        /// ProcessCreditReferenceBureauDataSubmissionHistory. Each of these calls passes
        /// DMLCommand.Update and is made outside the scope's using block.
        /// </summary>
        private readonly IBrokerService _brokerService;

        /// <summary>
        /// Used only by PopulateJSONData. It fetches the stored payload of a submission history,
        /// looked up by the history's own Id rather than by the submission Id.
        /// </summary>
        private readonly IMediaAppService _mediaAppService;

        /// <summary>
        /// Written in two places: AddNewIdentityVerificationQueryAsync, and
        /// SyncCreditInformationQueryAsync, which inserts a fresh verification row whenever the
        /// credit information result carries an IdentityVerificationQueryDTO.
        /// </summary>
        private readonly IRepository<IdentityVerificationQuery> _identityVerificationQueryRepository;

        private readonly IRepository<DelinquencyStatusQuery> _delinquencyStatusQueryRepository;

        private readonly IRepository<ConsumerScoreQuery> _consumerScoreQueryRepository;

        /// <summary>
        /// Backs the whole credit information flow: add, sync, wallet response, single and paged
        /// finds. The child repositories below store rows that point back to a query held here
        /// through its Id.
        /// </summary>
        private readonly IRepository<CreditInformationQuery> _creditInformationQueryRepository;

        /// <summary>
        /// Filled by the first save in UpdateCreditInformationQueryEntriesAsync. The Ids of these
        /// rows become the parent keys for the account history rows.
        /// </summary>
        private readonly IRepository<CreditInformationQueryEntry> _creditInformationQueryEntryRepository;

        /// <summary>
        /// Written only in the second unit of work of UpdateCreditInformationQueryEntriesAsync,
        /// after the parent entries have been saved. It is read by entry Id, not by query Id.
        /// </summary>
        private readonly IRepository<CreditInformationQueryEntryAccountHistory> _creditInformationQueryEntryAccountHistoryRepository;

        private readonly IRepository<CreditInformationQueryGuarantor> _creditInformationQueryGuarantorRepository;

        private readonly IRepository<CreditInformationQueryMetroScoreTrend> _creditInformationQueryMetroScoreTrendRepository;

        private readonly IRepository<CreditInformationQueryMonthlyScore> _creditInformationQueryMonthlyScoreRepository;

        private readonly IRepository<CreditInformationQueryStakeholder> _creditInformationQueryStakeholderRepository;

        private readonly IRepository<CreditReportQuery> _creditReportQueryRepository;

        /// <summary>
        /// Like the verification repository, this one also takes rows from
        /// SyncCreditInformationQueryAsync as well as from its own Add method.
        /// </summary>
        private readonly IRepository<IdentityScrubQuery> _identityScrubQueryRepository;

        /// <summary>
        /// Holds at most one submission per DataReference as far as this class is concerned. The
        /// Add and Update methods look up the reference first and throw when another row already
        /// uses it.
        /// </summary>
        private readonly IRepository<CreditReferenceBureauDataSubmission> _creditReferenceBureauDataSubmissionRepository;

        /// <summary>
        /// Stores one row per submission run. Rows that share a period share a
        /// SystemTraceAuditNumber, and the Guid-keyed finder adds the typed payload from the media
        /// service.
        /// </summary>
        private readonly IRepository<CreditReferenceBureauDataSubmissionHistory> _creditReferenceBureauDataSubmissionHistoryRepository;

        #endregion

        #region Constructor

        /// <summary>
        /// Every dependency is checked before any field is assigned. A null argument throws
        /// ArgumentNullException carrying the parameter's name, so a missing registration shows up
        /// when the service is built rather than partway through a later call.
        /// </summary>
        public CreditReferenceBureauAppService(IDbContextScopeFactory dbContextScopeFactory,
                                               IRepository<IdentityVerificationQuery> identityVerificationQueryRepository,
                                               IRepository<DelinquencyStatusQuery> delinquencyStatusQueryRepository,
                                               IRepository<ConsumerScoreQuery> consumerScoreQueryRepository,
                                               IRepository<CreditInformationQuery> creditInformationQueryRepository,
                                               IRepository<CreditInformationQueryEntry> creditInformationQueryEntryRepository,
                                               IRepository<CreditInformationQueryEntryAccountHistory> creditInformationQueryEntryAccountHistoryRepository,
                                               IRepository<CreditInformationQueryGuarantor> creditInformationQueryGuarantorRepository,
                                               IRepository<CreditInformationQueryMetroScoreTrend> creditInformationQueryMetroScoreTrendRepository,
                                               IRepository<CreditInformationQueryMonthlyScore> creditInformationQueryMonthlyScoreRepository,
                                               IRepository<CreditInformationQueryStakeholder> creditInformationQueryStakeholderRepository,
                                               IRepository<CreditReportQuery> creditReportQueryRepository,
                                               IRepository<IdentityScrubQuery> identityScrubQueryRepository,
                                               IRepository<CreditReferenceBureauDataSubmission> creditReferenceBureauDataSubmissionRepository,
                                               IRepository<CreditReferenceBureauDataSubmissionHistory> creditReferenceBureauDataSubmissionHistoryRepository,
                                               IBrokerService brokerService, IMediaAppService mediaAppService)
        {
            if (dbContextScopeFactory == null)
            {
                throw new ArgumentNullException("dbContextScopeFactory");
            }
            if (identityVerificationQueryRepository == null)
            {
                throw new ArgumentNullException("identityVerificationQueryRepository");
            }
            if (delinquencyStatusQueryRepository == null)
            {
                throw new ArgumentNullException("delinquencyStatusQueryRepository");
            }
            if (consumerScoreQueryRepository == null)
            {
                throw new ArgumentNullException("consumerScoreQueryRepository");
            }
            if (creditInformationQueryRepository == null)
            {
                throw new ArgumentNullException("creditInformationQueryRepository");
            }
            if (creditInformationQueryEntryRepository == null)
            {
                throw new ArgumentNullException("creditInformationQueryEntryRepository");
            }
            if (creditInformationQueryEntryAccountHistoryRepository == null)
            {
                throw new ArgumentNullException("creditInformationQueryEntryAccountHistoryRepository");
            }
            if (creditInformationQueryGuarantorRepository == null)
            {
                throw new ArgumentNullException("creditInformationQueryGuarantorRepository");
            }
            if (creditInformationQueryMetroScoreTrendRepository == null)
            {
                throw new ArgumentNullException("creditInformationQueryMetroScoreTrendRepository");
            }
            if (creditInformationQueryMonthlyScoreRepository == null)
            {
                throw new ArgumentNullException("creditInformationQueryMonthlyScoreRepository");
            }
            if (creditInformationQueryStakeholderRepository == null)
            {
                throw new ArgumentNullException("creditInformationQueryStakeholderRepository");
            }
            if (creditReportQueryRepository == null)
            {
                throw new ArgumentNullException("creditReportQueryRepository");
            }
            if (identityScrubQueryRepository == null)
            {
                throw new ArgumentNullException("identityScrubQueryRepository");
            }
            if (creditReferenceBureauDataSubmissionRepository == null)
            {
                throw new ArgumentNullException("creditReferenceBureauDataSubmissionRepository");
            }
            if (creditReferenceBureauDataSubmissionHistoryRepository == null)
            {
                throw new ArgumentNullException("creditReferenceBureauDataSubmissionHistoryRepository");
            }
            if (brokerService == null)
            {
                throw new ArgumentNullException("brokerService");
            }
            if (mediaAppService == null)
            {
                throw new ArgumentNullException("mediaAppService");
            }

            // Assignment runs only after all the null checks have passed. An exception above
            // leaves no instance, so no method can ever see a null dependency.
            _dbContextScopeFactory = dbContextScopeFactory;
            _identityVerificationQueryRepository = identityVerificationQueryRepository;
            _delinquencyStatusQueryRepository = delinquencyStatusQueryRepository;
            _consumerScoreQueryRepository = consumerScoreQueryRepository;
            _creditInformationQueryRepository = creditInformationQueryRepository;
            _creditInformationQueryEntryRepository = creditInformationQueryEntryRepository;
            _creditInformationQueryEntryAccountHistoryRepository = creditInformationQueryEntryAccountHistoryRepository;
            _creditInformationQueryGuarantorRepository = creditInformationQueryGuarantorRepository;
            _creditInformationQueryMetroScoreTrendRepository = creditInformationQueryMetroScoreTrendRepository;
            _creditInformationQueryMonthlyScoreRepository = creditInformationQueryMonthlyScoreRepository;
            _creditInformationQueryStakeholderRepository = creditInformationQueryStakeholderRepository;
            _creditReportQueryRepository = creditReportQueryRepository;
            _identityScrubQueryRepository = identityScrubQueryRepository;
            _creditReferenceBureauDataSubmissionRepository = creditReferenceBureauDataSubmissionRepository;
            _creditReferenceBureauDataSubmissionHistoryRepository = creditReferenceBureauDataSubmissionHistoryRepository;
            _brokerService = brokerService;
            _mediaAppService = mediaAppService;
        }

        #endregion

        #region ICreditReferenceBureauAppService Members

        #region Credit Score Query Management

        /// <summary>
        /// Records a consumer score request and then asks the broker to charge the wallet for it. A
        /// null DTO returns null with no scope opened. Otherwise the caller's DTO variable is
        /// replaced by a projection of the saved entity. The caller gets back the Id and the values
        /// the factory set, not the object it passed in.
        /// </summary>
        public async Task<ConsumerScoreQueryDTO> AddNewConsumerScoreQueryAsync(ConsumerScoreQueryDTO consumerScoreQueryDTO, ServiceHeader serviceHeader)
        {
            if (consumerScoreQueryDTO == null)
                return null;

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                // Here the first factory argument is a status rather than a query type, and the
                // row starts as Completed. Only identity type, identity number and MobileScore
                // come from the caller. The other fields of the DTO are ignored at creation.
                var consumerScoreQuery = ConsumerScoreQueryFactory.CreateConsumerScoreQuery(CreditReferenceBureauQueryStatus.Completed.ToByte(),
                                                                                             consumerScoreQueryDTO.IdentityType,
                                                                                             consumerScoreQueryDTO.IdentityNumber,
                                                                                             consumerScoreQueryDTO.MobileScore);

                _consumerScoreQueryRepository.Add(consumerScoreQuery, serviceHeader);

                // The test is result >= 0, so a save that reports zero changed rows still yields a
                // DTO and still leads to the wallet charge. Only a negative count gives null.
                var result = await dbContextScope.SaveChangesAsync(serviceHeader);
                consumerScoreQueryDTO = result >= 0 ? consumerScoreQuery.ProjectedAs<ConsumerScoreQueryDTO>() : null;
            }

            // Runs after the using block has ended, so the charge request refers to a row whose
            // save has already returned. When the projection is null, no charge is requested and
            // null goes back to the caller.
            if (consumerScoreQueryDTO != null)
            {
                // ProcessChargeWalletRequests takes the category as an int, hence the cast.
                // ProcessCreditReferenceBureauQueries, used in the wallet-response methods, takes
                // the MessageCategory value directly.
                _brokerService.ProcessChargeWalletRequests(DMLCommand.Update, (int)MessageCategory.CreditScoreQuery, serviceHeader, consumerScoreQueryDTO.Id);
            }

            return consumerScoreQueryDTO;
        }

        /// <summary>
        /// Writes the bureau's consumer score answer onto the stored query. It returns false for a
        /// null DTO or an unknown Id, or when the save reports no changes. The test here is &gt; 0,
        /// stricter than the &gt;= 0 used by the Add methods, so writing values identical to the
        /// stored ones can return false.
        /// </summary>
        public async Task<Boolean> SyncConsumerScoreQueryAsync(ConsumerScoreQueryDTO consumerScoreQueryDTO, ServiceHeader serviceHeader)
        {
            var saved = false;

            if (consumerScoreQueryDTO == null)
                return saved;

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                var dao = await _consumerScoreQueryRepository.GetAsync(consumerScoreQueryDTO.Id, serviceHeader);

                if (dao != null)
                {
                    // Status becomes Completed whatever HasError says. An errored reply still
                    // completes the query, and the failure is visible only through HasError,
                    // APICode and APICodeDescription.
                    dao.Status = CreditReferenceBureauQueryStatus.Completed.ToByte();
                    dao.TransactionId = consumerScoreQueryDTO.TransactionId;
                    dao.CreditScore = consumerScoreQueryDTO.CreditScore;
                    dao.AsAt = consumerScoreQueryDTO.AsAt;
                    dao.Category = consumerScoreQueryDTO.Category;
                    dao.HasError = consumerScoreQueryDTO.HasError;
                    dao.APICode = consumerScoreQueryDTO.APICode;
                    dao.APICodeDescription = consumerScoreQueryDTO.APICodeDescription;
                    // ThirdPartyResponse is replaced outright. Only ThirdPartyWalletResponse is
                    // appended to, and that happens in the wallet-response method, not here.
                    dao.ThirdPartyResponse = consumerScoreQueryDTO.ThirdPartyResponse;

                    var status = await dbContextScope.SaveChangesAsync(serviceHeader);
                    saved = status > 0 ? true : false;
                }
            }
            return saved;
        }

        /// <summary>
        /// Records a wallet reply for a consumer score query, either the immediate reply
        /// (isCallback false) or the later callback (isCallback true). The text is appended. For
        /// example, a stored null plus "A" gives "A", and a later "B" gives "AB", so the request
        /// reply and the callback both remain in the field. Status changes only on a callback.
        /// </summary>
        public async Task<Boolean> UpdateConsumerScoreQueryThirdPartyWalletResponseAsync(Guid consumerScoreQueryId, String status, String thirdPartyWalletResponse, Boolean isCallback, ServiceHeader serviceHeader)
        {
            Boolean success = false;
            Boolean proceed = false;

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                var dao = await _consumerScoreQueryRepository.GetAsync(consumerScoreQueryId, serviceHeader);

                if (dao != null)
                {
                    dao.ThirdPartyWalletResponse += thirdPartyWalletResponse;

                    if (isCallback)
                    {
                        // The comparison is ordinal and ignores case, so "SUCCESS" and "Success"
                        // pass. Any other value, including an empty string, marks the query
                        // Failed. status must not be null when isCallback is true, because Equals
                        // is called on it.
                        if (status.Equals("success", StringComparison.OrdinalIgnoreCase))
                        {
                            dao.Status = CreditReferenceBureauQueryStatus.Successful.ToByte();
                            proceed = true;
                        }
                        else
                        {
                            dao.Status = CreditReferenceBureauQueryStatus.Failed.ToByte();
                        }
                    }
                }

                // The save runs even when no row matched the Id. An unknown Id therefore returns
                // true whenever the save reports zero or more changes, while proceed stays false
                // and the broker is not called.
                var savedCount = await dbContextScope.SaveChangesAsync(serviceHeader);
                success = savedCount >= 0;
            }

            // Only a successful callback moves on to ProcessCreditReferenceBureauQueries. A failed
            // callback or a plain reply is saved and goes no further.
            if (success && proceed)
            {
                _brokerService.ProcessCreditReferenceBureauQueries(DMLCommand.Update, MessageCategory.ConsumerScoreQueryThirdPartyResponse, serviceHeader, consumerScoreQueryId);
            }

            return success;
        }

        /// <summary>
        /// Pages through consumer score queries that match status, date range and text, ordered on
        /// SequentialId. The specification decides how each filter applies, and this method just
        /// forwards them. It returns null when the repository returns no paged result. Otherwise
        /// the page and ItemsCount are copied unchanged from that single result.
        /// </summary>
        public async Task<PageCollectionInfo<ConsumerScoreQueryDTO>> FindConsumerScoreQueriesAsync(int status, DateTime startDate, DateTime endDate, String text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<ConsumerScoreQuery> specification = ConsumerScoreQuerySpecifications.FullText(status, startDate, endDate, text);

                List<String> orderBy = new List<String> { "SequentialId" };
                // The flag passed after orderBy is false in the Find…Queries list methods and true
                // in the child-collection and notifiable finders. Changing it changes how that
                // repository call orders or filters its results, so keep it in step with callers
                // that depend on the current order.
                var pagedResult = await _consumerScoreQueryRepository.AllMatchingPagedAsync(specification, pageIndex, pageSize, orderBy, false, serviceHeader);

                if (pagedResult != null)
                {
                    var collectionDTO = pagedResult.PageCollection.ProjectedAsCollection<ConsumerScoreQueryDTO>();
                    var countDTO = pagedResult.ItemsCount;

                    return new PageCollectionInfo<ConsumerScoreQueryDTO>
                    {
                        PageCollection = collectionDTO,
                        ItemsCount = countDTO,
                    };
                }
                return null;
            }
        }

        /// <summary>
        /// Guid.Empty returns null before any scope is opened. Any other Id goes straight to
        /// GetAsync, and an unknown Id also yields null.
        /// </summary>
        public async Task<ConsumerScoreQueryDTO> FindConsumerScoreQueryAsync(Guid consumerScoreQueryId, ServiceHeader serviceHeader)
        {
            if (consumerScoreQueryId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var dao = await _consumerScoreQueryRepository.GetAsync(consumerScoreQueryId, serviceHeader);
                return dao != null ? dao.ProjectedAs<ConsumerScoreQueryDTO>() : null;
            }
        }

        /// <summary>
        /// Picks a batch of consumer score queries whose third-party notification is still
        /// outstanding, using the rule in ThirdPartyNotifiableQueries with daysCap.
        /// AllMatchingRandomAsync takes pageSize but no page index, so callers cannot step through
        /// pages. Each call makes a fresh request of size pageSize.
        /// </summary>
        public async Task<PageCollectionInfo<ConsumerScoreQueryDTO>> FindThirdPartyNotifiableConsumerScoreQueriesAsync(int pageSize, int daysCap, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<ConsumerScoreQuery> specification = ConsumerScoreQuerySpecifications.ThirdPartyNotifiableQueries(daysCap);

                List<String> orderBy = new List<String> { "SequentialId" };
                var pagedResult = await _consumerScoreQueryRepository.AllMatchingRandomAsync(specification, pageSize, orderBy, true, serviceHeader);

                if (pagedResult != null)
                {
                    var collectionDTO = pagedResult.PageCollection.ProjectedAsCollection<ConsumerScoreQueryDTO>();
                    var countDTO = pagedResult.ItemsCount;

                    return new PageCollectionInfo<ConsumerScoreQueryDTO>
                    {
                        PageCollection = collectionDTO,
                        ItemsCount = countDTO,
                    };
                }
                return null;
            }
        }

        #endregion

        #region Credit Information Query Management

        /// <summary>
        /// Same sequence as the consumer score Add: build, save, project, then charge under
        /// MessageCategory.CreditInformationQuery. The factory takes report type, report reason,
        /// identity and LoanAmount from the caller rather than a fixed status. The bureau's results
        /// arrive later through the Sync and Update…Entries/Guarantors/… methods.
        /// </summary>
        public async Task<CreditInformationQueryDTO> AddNewCreditInformationQueryAsync(CreditInformationQueryDTO creditInformationQueryDTO, ServiceHeader serviceHeader)
        {
            if (creditInformationQueryDTO == null)
                return null;

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                var creditInformationQuery = CreditInformationQueryFactory.CreateCreditInformationQuery(creditInformationQueryDTO.ReportType,
                                                                                                      creditInformationQueryDTO.ReportReason,
                                                                                                      creditInformationQueryDTO.IdentityType,
                                                                                                      creditInformationQueryDTO.IdentityNumber,
                                                                                                      creditInformationQueryDTO.LoanAmount);
                _creditInformationQueryRepository.Add(creditInformationQuery, serviceHeader);

                var result = await dbContextScope.SaveChangesAsync(serviceHeader);
                // Reassigning the parameter means the null check below sees the projection, not
                // the input. An input DTO that was non-null can still end as null when the save
                // reports a negative count.
                creditInformationQueryDTO = result >= 0 ? creditInformationQuery.ProjectedAs<CreditInformationQueryDTO>() : null;
            }

            if (creditInformationQueryDTO != null)
            {
                _brokerService.ProcessChargeWalletRequests(DMLCommand.Update, (int)MessageCategory.CreditInformationQuery, serviceHeader, creditInformationQueryDTO.Id);
            }

            return creditInformationQueryDTO;
        }

        /// <summary>
        /// Paged list of credit information queries, with the same filter, order and null handling
        /// as the consumer score list. Only the specification and the DTO type differ.
        /// </summary>
        public async Task<PageCollectionInfo<CreditInformationQueryDTO>> FindCreditInformationQueriesAsync(int status, DateTime startDate, DateTime endDate, String text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<CreditInformationQuery> specification = CreditInformationQuerySpecifications.FullText(status, startDate, endDate, text);

                List<String> orderBy = new List<String> { "SequentialId" };
                var pagedResult = await _creditInformationQueryRepository.AllMatchingPagedAsync(specification, pageIndex, pageSize, orderBy, false, serviceHeader);

                if (pagedResult != null)
                {
                    var collectionDTO = pagedResult.PageCollection.ProjectedAsCollection<CreditInformationQueryDTO>();
                    var countDTO = pagedResult.ItemsCount;

                    return new PageCollectionInfo<CreditInformationQueryDTO>
                    {
                        PageCollection = collectionDTO,
                        ItemsCount = countDTO,
                    };
                }
                return null;
            }
        }

        /// <summary>
        /// Lists the entries stored by UpdateCreditInformationQueryEntriesAsync for one query.
        /// Unlike the single-item finders, it has no Guid.Empty guard, so an empty Id goes to the
        /// specification as is.
        /// </summary>
        public async Task<PageCollectionInfo<CreditInformationQueryEntryDTO>> FindCreditInformationQueryEntriesAsync(Guid creditInformationQueryId, Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<CreditInformationQueryEntry> specification = CreditInformationQueryEntrySpecifications.CreditInformationQueryEntry(creditInformationQueryId);

                List<String> orderBy = new List<String> { "SequentialId" };
                var pagedResult = await _creditInformationQueryEntryRepository.AllMatchingPagedAsync(specification, pageIndex, pageSize, orderBy, false, serviceHeader);

                if (pagedResult != null)
                {
                    var collectionDTO = pagedResult.PageCollection.ProjectedAsCollection<CreditInformationQueryEntryDTO>();
                    var countDTO = pagedResult.ItemsCount;

                    return new PageCollectionInfo<CreditInformationQueryEntryDTO>
                    {
                        PageCollection = collectionDTO,
                        ItemsCount = countDTO,
                    };
                }
                return null;
            }
        }

        /// <summary>
        /// Single credit information query by Id. Guid.Empty and unknown Ids both give null. The
        /// child rows are fetched separately through the paged finders below.
        /// </summary>
        public async Task<CreditInformationQueryDTO> FindCreditInformationQueryAsync(Guid creditInformationQueryId, ServiceHeader serviceHeader)
        {
            if (creditInformationQueryId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var dao = await _creditInformationQueryRepository.GetAsync(creditInformationQueryId, serviceHeader);
                return dao != null ? dao.ProjectedAs<CreditInformationQueryDTO>() : null;
            }
        }

        /// <summary>
        /// Batch of credit information queries still awaiting third-party notification. Same shape
        /// as the consumer score version: pageSize only, no page index, and daysCap passed to the
        /// specification.
        /// </summary>
        public async Task<PageCollectionInfo<CreditInformationQueryDTO>> FindThirdPartyNotifiableCreditInformationQueriesAsync(int pageSize, int daysCap, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<CreditInformationQuery> specification = CreditInformationQuerySpecifications.ThirdPartyNotifiableQueries(daysCap);

                List<String> orderBy = new List<String> { "SequentialId" };
                var pagedResult = await _creditInformationQueryRepository.AllMatchingRandomAsync(specification, pageSize, orderBy, true, serviceHeader);

                if (pagedResult != null)
                {
                    var collectionDTO = pagedResult.PageCollection.ProjectedAsCollection<CreditInformationQueryDTO>();
                    var countDTO = pagedResult.ItemsCount;

                    return new PageCollectionInfo<CreditInformationQueryDTO>
                    {
                        PageCollection = collectionDTO,
                        ItemsCount = countDTO,
                    };
                }
                return null;
            }
        }

        /// <summary>
        /// Histories hang off an entry, not off the query, so the key is
        /// creditInformationQueryEntryId. Use the Ids returned by
        /// FindCreditInformationQueryEntriesAsync to reach them.
        /// </summary>
        public async Task<PageCollectionInfo<CreditInformationQueryEntryAccountHistoryDTO>> FindCreditInformationQueryEntryAccountHistoriesAsync(Guid creditInformationQueryEntryId, Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<CreditInformationQueryEntryAccountHistory> specification = CreditInformationQueryEntryAccountHistorySpecifications.CreditInformationQueryEntryAccountHistory(creditInformationQueryEntryId);

                List<String> orderBy = new List<String> { "SequentialId" };
                var pagedResult = await _creditInformationQueryEntryAccountHistoryRepository.AllMatchingPagedAsync(specification, pageIndex, pageSize, orderBy, true, serviceHeader);

                if (pagedResult != null)
                {
                    var collectionDTO = pagedResult.PageCollection.ProjectedAsCollection<CreditInformationQueryEntryAccountHistoryDTO>();
                    var countDTO = pagedResult.ItemsCount;

                    return new PageCollectionInfo<CreditInformationQueryEntryAccountHistoryDTO>
                    {
                        PageCollection = collectionDTO,
                        ItemsCount = countDTO,
                    };
                }
                return null;
            }
        }

        /// <summary>
        /// Guarantor rows for one query, written by UpdateCreditInformationQueryGuarantorsAsync. As
        /// with the other child finders there is no Guid.Empty guard.
        /// </summary>
        public async Task<PageCollectionInfo<CreditInformationQueryGuarantorDTO>> FindCreditInformationQueryGuarantorsAsync(Guid creditInformationQueryId, Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<CreditInformationQueryGuarantor> specification = CreditInformationQueryGuarantorSpecifications.CreditInformationQueryGuarantor(creditInformationQueryId);

                List<String> orderBy = new List<String> { "SequentialId" };
                var pagedResult = await _creditInformationQueryGuarantorRepository.AllMatchingPagedAsync(specification, pageIndex, pageSize, orderBy, true, serviceHeader);

                if (pagedResult != null)
                {
                    var collectionDTO = pagedResult.PageCollection.ProjectedAsCollection<CreditInformationQueryGuarantorDTO>();
                    var countDTO = pagedResult.ItemsCount;

                    return new PageCollectionInfo<CreditInformationQueryGuarantorDTO>
                    {
                        PageCollection = collectionDTO,
                        ItemsCount = countDTO,
                    };
                }
                return null;
            }
        }

        /// <summary>
        /// Metro score trend rows for one query, as written by
        /// UpdateCreditInformationQueryMetroScoreTrendsAsync, paged and ordered on SequentialId.
        /// </summary>
        public async Task<PageCollectionInfo<CreditInformationQueryMetroScoreTrendDTO>> FindCreditInformationQueryMetroScoreTrendsAsync(Guid creditInformationQueryId, Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<CreditInformationQueryMetroScoreTrend> specification = CreditInformationQueryMetroScoreTrendSpecifications.CreditInformationQueryMetroScoreTrend(creditInformationQueryId);

                List<String> orderBy = new List<String> { "SequentialId" };
                var pagedResult = await _creditInformationQueryMetroScoreTrendRepository.AllMatchingPagedAsync(specification, pageIndex, pageSize, orderBy, true, serviceHeader);

                if (pagedResult != null)
                {
                    var collectionDTO = pagedResult.PageCollection.ProjectedAsCollection<CreditInformationQueryMetroScoreTrendDTO>();
                    var countDTO = pagedResult.ItemsCount;

                    return new PageCollectionInfo<CreditInformationQueryMetroScoreTrendDTO>
                    {
                        PageCollection = collectionDTO,
                        ItemsCount = countDTO,
                    };
                }
                return null;
            }
        }

        /// <summary>
        /// Monthly score rows for one query, as written by
        /// UpdateCreditInformationQueryMonthlyScoresAsync.
        /// </summary>
        public async Task<PageCollectionInfo<CreditInformationQueryMonthlyScoreDTO>> FindCreditInformationQueryMonthlyScoresAsync(Guid creditInformationQueryId, Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<CreditInformationQueryMonthlyScore> specification = CreditInformationQueryMonthlyScoreSpecifications.CreditInformationQueryMonthlyScore(creditInformationQueryId);

                List<String> orderBy = new List<String> { "SequentialId" };
                var pagedResult = await _creditInformationQueryMonthlyScoreRepository.AllMatchingPagedAsync(specification, pageIndex, pageSize, orderBy, true, serviceHeader);

                if (pagedResult != null)
                {
                    var collectionDTO = pagedResult.PageCollection.ProjectedAsCollection<CreditInformationQueryMonthlyScoreDTO>();
                    var countDTO = pagedResult.ItemsCount;

                    return new PageCollectionInfo<CreditInformationQueryMonthlyScoreDTO>
                    {
                        PageCollection = collectionDTO,
                        ItemsCount = countDTO,
                    };
                }
                return null;
            }
        }

        /// <summary>
        /// Stakeholder rows for one query, as written by
        /// UpdateCreditInformationQueryStakeholdersAsync.
        /// </summary>
        public async Task<PageCollectionInfo<CreditInformationQueryStakeholderDTO>> FindCreditInformationQueryStakeholdersAsync(Guid creditInformationQueryId, Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<CreditInformationQueryStakeholder> specification = CreditInformationQueryStakeholderSpecifications.CreditInformationQueryStakeholder(creditInformationQueryId);

                List<String> orderBy = new List<String> { "SequentialId" };
                var pagedResult = await _creditInformationQueryStakeholderRepository.AllMatchingPagedAsync(specification, pageIndex, pageSize, orderBy, true, serviceHeader);

                if (pagedResult != null)
                {
                    var collectionDTO = pagedResult.PageCollection.ProjectedAsCollection<CreditInformationQueryStakeholderDTO>();
                    var countDTO = pagedResult.ItemsCount;

                    return new PageCollectionInfo<CreditInformationQueryStakeholderDTO>
                    {
                        PageCollection = collectionDTO,
                        ItemsCount = countDTO,
                    };
                }
                return null;
            }
        }

        /// <summary>
        /// Writes the bureau's credit information result onto the stored query and, in the same
        /// scope, inserts any identity verification and identity scrub results that came with it. A
        /// single SaveChangesAsync at the end covers the update and both inserts. A null DTO
        /// returns false at once.
        /// </summary>
        public async Task<Boolean> SyncCreditInformationQueryAsync(CreditInformationQueryDTO creditInformationQueryDTO, ServiceHeader serviceHeader)
        {
            Boolean result = false;

            if (creditInformationQueryDTO == null)
                return result;

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                var dao = await _creditInformationQueryRepository.GetAsync(creditInformationQueryDTO.Id, serviceHeader);

                // An unknown Id only skips the field copy. The embedded verification and scrub
                // DTOs are still inserted and the save still runs, so the method can return true
                // with no credit information row updated.
                if (dao != null)
                {
                    // As in the other Sync methods, Status becomes Completed whatever HasError or
                    // HasFraud hold.
                    dao.Status = CreditReferenceBureauQueryStatus.Completed.ToByte();
                    dao.TransactionId = creditInformationQueryDTO.TransactionId;
                    dao.DelinquencyCode = creditInformationQueryDTO.DelinquencyCode;
                    dao.IsGuarantor = creditInformationQueryDTO.IsGuarantor;

                    // Each sector (Bank, MFB, MFI, SACCO, OTHER) carries NPA, Performing and
                    // NPAHistory values. They are copied straight across, with no totals or checks
                    // computed here.
                    dao.SectorBankAccountNPA = creditInformationQueryDTO.SectorBankAccountNPA;
                    dao.SectorBankAccountPerforming = creditInformationQueryDTO.SectorBankAccountPerforming;
                    dao.SectorBankAccountNPAHistory = creditInformationQueryDTO.SectorBankAccountNPAHistory;

                    dao.SectorMFBAccountNPA = creditInformationQueryDTO.SectorMFBAccountNPA;
                    dao.SectorMFBAccountPerforming = creditInformationQueryDTO.SectorMFBAccountPerforming;
                    dao.SectorMFBAccountNPAHistory = creditInformationQueryDTO.SectorMFBAccountNPAHistory;

                    dao.SectorMFIAccountNPA = creditInformationQueryDTO.SectorMFIAccountNPA;
                    dao.SectorMFIAccountNPAHistory = creditInformationQueryDTO.SectorMFIAccountNPAHistory;
                    dao.SectorMFIAccountPerforming = creditInformationQueryDTO.SectorMFIAccountPerforming;

                    dao.SectorSACCOAccountNPA = creditInformationQueryDTO.SectorSACCOAccountNPA;
                    dao.SectorSACCOAccountNPAHistory = creditInformationQueryDTO.SectorSACCOAccountNPAHistory;
                    dao.SectorSACCOAccountPerforming = creditInformationQueryDTO.SectorSACCOAccountPerforming;

                    dao.SectorOTHERAccountNPA = creditInformationQueryDTO.SectorOTHERAccountNPA;
                    dao.SectorOTHERAccountNPAHistory = creditInformationQueryDTO.SectorOTHERAccountNPAHistory;
                    dao.SectorOTHERAccountPerforming = creditInformationQueryDTO.SectorOTHERAccountPerforming;

                    // Bounced cheques, credit applications and enquiries each come as 3, 6 and 12
                    // month figures and are copied as given. No check is made that a longer window
                    // holds at least as many as a shorter one.
                    dao.BouncedChequesLast3Months = creditInformationQueryDTO.BouncedChequesLast3Months;
                    dao.BouncedChequesLast6Months = creditInformationQueryDTO.BouncedChequesLast6Months;
                    dao.BouncedChequesLast12Months = creditInformationQueryDTO.BouncedChequesLast12Months;

                    dao.CreditApplicationsLast3Months = creditInformationQueryDTO.CreditApplicationsLast3Months;
                    dao.CreditApplicationsLast6Months = creditInformationQueryDTO.CreditApplicationsLast6Months;
                    dao.CreditApplicationsLast12Months = creditInformationQueryDTO.CreditApplicationsLast12Months;

                    dao.EnquiriesLast3Months = creditInformationQueryDTO.EnquiriesLast3Months;
                    dao.EnquiriesLast6Months = creditInformationQueryDTO.EnquiriesLast6Months;
                    dao.EnquiriesLast12Months = creditInformationQueryDTO.EnquiriesLast12Months;

                    // Overwrites the LoanAmount recorded when the query was created with the value
                    // in the result DTO.
                    dao.LoanAmount = creditInformationQueryDTO.LoanAmount;

                    dao.HasFraud = creditInformationQueryDTO.HasFraud;
                    dao.HasError = creditInformationQueryDTO.HasError;

                    dao.APICode = creditInformationQueryDTO.APICode;
                    dao.APICodeDescription = creditInformationQueryDTO.APICodeDescription;
                    dao.ThirdPartyResponse = creditInformationQueryDTO.ThirdPartyResponse;
                }

                // A new verification row is created, not an existing one updated. Each sync that
                // carries this DTO adds another row. The signature, photo and fingerprint Ids are
                // taken from the DTO, whereas AddNewIdentityVerificationQueryAsync generates fresh
                // sequential Guids for them.
                if (creditInformationQueryDTO.IdentityVerificationQueryDTO != null)
                {
                    var identityVerificationQueryDTO = creditInformationQueryDTO.IdentityVerificationQueryDTO;
                    var identityVerificationQuery = IdentityVerificationQueryFactory.CreateIdentityVerificationQuery(IdentityVerificationQueryType.Default.ToByte(),
                                                                                                                      identityVerificationQueryDTO.IdentityType,
                                                                                                                      identityVerificationQueryDTO.IdentityNumber);

                    identityVerificationQuery.SignatureId = identityVerificationQueryDTO.SignatureId;
                    identityVerificationQuery.PhotoId = identityVerificationQueryDTO.PhotoId;
                    identityVerificationQuery.FingerprintId = identityVerificationQueryDTO.FingerprintId;

                    // The embedded result has already come back from the bureau, so the row is
                    // stored as Completed straight away. It never passes through the Add and
                    // wallet-charge steps.
                    identityVerificationQuery.Status = CreditReferenceBureauQueryStatus.Completed.ToByte();
                    identityVerificationQuery.TransactionId = identityVerificationQueryDTO.TransactionId;
                    identityVerificationQuery.IdentityNumber = identityVerificationQueryDTO.IdentityNumber;
                    identityVerificationQuery.Gender = identityVerificationQueryDTO.Gender;
                    identityVerificationQuery.FirstName = identityVerificationQueryDTO.FirstName;
                    identityVerificationQuery.LastName = identityVerificationQueryDTO.LastName;
                    identityVerificationQuery.OtherName = identityVerificationQueryDTO.OtherName;
                    identityVerificationQuery.Surname = identityVerificationQueryDTO.Surname;
                    identityVerificationQuery.Gender = identityVerificationQueryDTO.Gender;
                    identityVerificationQuery.DateOfIssue = identityVerificationQueryDTO.DateOfIssue;
                    identityVerificationQuery.DateOfBirth = identityVerificationQueryDTO.DateOfBirth;
                    identityVerificationQuery.DateOfDeath = identityVerificationQueryDTO.DateOfDeath;
                    identityVerificationQuery.Citizenship = identityVerificationQueryDTO.Citizenship;
                    identityVerificationQuery.Clan = identityVerificationQueryDTO.Clan;
                    identityVerificationQuery.Error = identityVerificationQueryDTO.Error;
                    identityVerificationQuery.ErrorMessage = identityVerificationQueryDTO.ErrorMessage;
                    identityVerificationQuery.EthnicGroup = identityVerificationQueryDTO.EthnicGroup;
                    identityVerificationQuery.Family = identityVerificationQueryDTO.Family;
                    identityVerificationQuery.Occupation = identityVerificationQueryDTO.Occupation;
                    identityVerificationQuery.PlaceOfBirth = identityVerificationQueryDTO.PlaceOfBirth;
                    identityVerificationQuery.PlaceOfDeath = identityVerificationQueryDTO.PlaceOfDeath;
                    identityVerificationQuery.PlaceOfLive = identityVerificationQueryDTO.PlaceOfLive;
                    identityVerificationQuery.RegOffice = identityVerificationQueryDTO.RegOffice;
                    identityVerificationQuery.SerialNumber = identityVerificationQueryDTO.SerialNumber;

                    identityVerificationQuery.HasError = identityVerificationQueryDTO.HasError;
                    identityVerificationQuery.APICode = identityVerificationQueryDTO.APICode;
                    identityVerificationQuery.APICodeDescription = identityVerificationQueryDTO.APICodeDescription;
                    identityVerificationQuery.ThirdPartyResponse = identityVerificationQueryDTO.ThirdPartyResponse;

                    _identityVerificationQueryRepository.Add(identityVerificationQuery, serviceHeader);
                }

                // The embedded scrub result follows the same pattern: a new row of type
                // IdentityScrub, stored as Completed, with contact, employment and address details
                // copied across.
                if (creditInformationQueryDTO.IdentityScrubQueryDTO != null)
                {
                    var identityScrubQueryDTO = creditInformationQueryDTO.IdentityScrubQueryDTO;
                    var identityScrubQuery = IdentityScrubQueryFactory.CreateIdentityScrubQuery(IdentityScrubQueryType.IdentityScrub.ToByte(),
                                                                                                identityScrubQueryDTO.IdentityType,
                                                                                                identityScrubQueryDTO.IdentityNumber);

                    identityScrubQuery.Status = CreditReferenceBureauQueryStatus.Completed.ToByte();
                    identityScrubQuery.TransactionId = identityScrubQueryDTO.TransactionId;
                    identityScrubQuery.FullName = identityScrubQueryDTO.FullName;
                    identityScrubQuery.DateOfBirth = identityScrubQueryDTO.DateOfBirth;
                    identityScrubQuery.Gender = identityScrubQueryDTO.Gender;
                    identityScrubQuery.Phone = identityScrubQueryDTO.Phone;
                    identityScrubQuery.Email = identityScrubQueryDTO.Email;
                    identityScrubQuery.EmploymentDate = identityScrubQueryDTO.EmploymentDate;
                    identityScrubQuery.EmploymentName = identityScrubQueryDTO.EmploymentName;
                    identityScrubQuery.PostalAddress = identityScrubQueryDTO.PostalAddress;
                    identityScrubQuery.PhysicalAddress = identityScrubQueryDTO.PhysicalAddress;

                    identityScrubQuery.HasError = identityScrubQueryDTO.HasError;
                    identityScrubQuery.APICode = identityScrubQueryDTO.APICode;
                    identityScrubQuery.APICodeDescription = identityScrubQueryDTO.APICodeDescription;
                    identityScrubQuery.ThirdPartyResponse = identityScrubQueryDTO.ThirdPartyResponse;

                    _identityScrubQueryRepository.Add(identityScrubQuery, serviceHeader);
                }

                // The result is true only when the save reports at least one change. With an
                // unknown Id and no embedded DTOs nothing is tracked, so the method returns false.
                var status = await dbContextScope.SaveChangesAsync(serviceHeader);
                return status > 0;
            }
        }

        /// <summary>
        /// Stores the account entries returned for a credit information query, then each entry's
        /// account history. It returns true in every path that does not throw, including a
        /// Guid.Empty Id or a null or empty list, where nothing is written. Failures reach the
        /// caller only as exceptions.
        /// </summary>
        public async Task<Boolean> UpdateCreditInformationQueryEntriesAsync(Guid creditInformationQueryId, List<CreditInformationQueryEntryDTO> creditInformationQueryEntryDTOs, ServiceHeader serviceHeader)
        {
            if (creditInformationQueryId != Guid.Empty)
            {
                if (creditInformationQueryEntryDTOs != null && creditInformationQueryEntryDTOs.Any())
                {
                    // First unit of work: entries only. They are saved before any history row
                    // exists, so each history can point at a stored entry.
                    using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
                    {
                        foreach (var creditInformationQueryEntryDTO in creditInformationQueryEntryDTOs)
                        {
                            var creditInformationQueryEntry = CreditInformationQueryEntryFactory.CreateCreditInformationQueryEntry(creditInformationQueryId,
                                                                                                                                  creditInformationQueryEntryDTO.AccountNumber,
                                                                                                                                  creditInformationQueryEntryDTO.AccountStatusName,
                                                                                                                                  creditInformationQueryEntryDTO.CurrencyCode,
                                                                                                                                  creditInformationQueryEntryDTO.CurrentBalance,
                                                                                                                                  creditInformationQueryEntryDTO.DateOpened,
                                                                                                                                  creditInformationQueryEntryDTO.DaysInArrears,
                                                                                                                                  creditInformationQueryEntryDTO.DelinquencyCode,
                                                                                                                                  creditInformationQueryEntryDTO.IsYourAccount,
                                                                                                                                  creditInformationQueryEntryDTO.LastPaymentAmount,
                                                                                                                                  creditInformationQueryEntryDTO.LastPaymentDate,
                                                                                                                                  creditInformationQueryEntryDTO.LoadedAt,
                                                                                                                                  creditInformationQueryEntryDTO.OriginalAmount,
                                                                                                                                  creditInformationQueryEntryDTO.OverdueBalance,
                                                                                                                                  creditInformationQueryEntryDTO.OverdueDate,
                                                                                                                                  creditInformationQueryEntryDTO.ProductTypeId,
                                                                                                                                  creditInformationQueryEntryDTO.HighestDaysInArrears,
                                                                                                                                  creditInformationQueryEntryDTO.ProductTypeName);

                            // The Id is read before any save, so it is the one the factory
                            // assigned. Copying it into the caller's DTO lets the second pass link
                            // each history to its entry. It also changes the caller's list, which
                            // holds the new Ids afterwards.
                            creditInformationQueryEntryDTO.Id = creditInformationQueryEntry.Id;
                            _creditInformationQueryEntryRepository.Add(creditInformationQueryEntry, serviceHeader);
                        }

                        // The count is not inspected. If this save throws, the method stops here
                        // and no history rows are attempted.
                        await dbContextScope.SaveChangesAsync(serviceHeader);
                    }

                    // A second, separate scope for histories. If it throws, the entries from the
                    // first scope stay saved without their histories, and a retry with the same
                    // list would add the entries again.
                    using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
                    {
                        foreach (var creditInformationQueryEntryDTO in creditInformationQueryEntryDTOs)
                        {
                            // Entries with a null or empty history list are passed over, so an
                            // entry may end up with no history rows at all.
                            if (creditInformationQueryEntryDTO.CreditInformationQueryEntryAccountHistoryDTOs != null && creditInformationQueryEntryDTO.CreditInformationQueryEntryAccountHistoryDTOs.Any())
                            {
                                foreach (var creditInformationQueryEntryAccountHistoryDTO in creditInformationQueryEntryDTO.CreditInformationQueryEntryAccountHistoryDTOs)
                                {
                                    var creditInformationQueryEntryAccountHistory = CreditInformationQueryEntryAccountHistoryFactory.
                                        CreateCreditInformationQueryEntryAccountHistory(creditInformationQueryEntryDTO.Id,
                                                                                        creditInformationQueryEntryAccountHistoryDTO.AccountStatus,
                                                                                        creditInformationQueryEntryAccountHistoryDTO.DaysInArrears,
                                                                                        creditInformationQueryEntryAccountHistoryDTO.LastPaymentAmount,
                                                                                        creditInformationQueryEntryAccountHistoryDTO.LastPaymentDate,
                                                                                        creditInformationQueryEntryAccountHistoryDTO.Month,
                                                                                        creditInformationQueryEntryAccountHistoryDTO.OverdueBalance);

                                    _creditInformationQueryEntryAccountHistoryRepository.Add(creditInformationQueryEntryAccountHistory, serviceHeader);
                                }
                            }
                        }
                        // This count is ignored too. The method goes on to return true regardless.
                        await dbContextScope.SaveChangesAsync(serviceHeader);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Inserts one guarantor row per DTO under the query, keeping only account number and
        /// identity number. Rows are appended and never matched against existing ones, so calling
        /// twice with the same list stores each guarantor twice. It returns true whenever no
        /// exception occurs.
        /// </summary>
        public async Task<Boolean> UpdateCreditInformationQueryGuarantorsAsync(Guid creditInformationQueryId, List<CreditInformationQueryGuarantorDTO> creditInformationQueryGuarantorDTOs, ServiceHeader serviceHeader)
        {
            if (creditInformationQueryId != Guid.Empty)
            {
                if (creditInformationQueryGuarantorDTOs != null && creditInformationQueryGuarantorDTOs.Any())
                {
                    using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
                    {
                        foreach (var creditInformationQueryGuarantorDTO in creditInformationQueryGuarantorDTOs)
                        {
                            var creditInformationQueryGuarantor = CreditInformationQueryGuarantorFactory.
                                CreateCreditInformationQueryGuarantor(creditInformationQueryId,
                                                                      creditInformationQueryGuarantorDTO.AccountNumber,
                                                                      creditInformationQueryGuarantorDTO.IdentityNumber);

                            _creditInformationQueryGuarantorRepository.Add(creditInformationQueryGuarantor, serviceHeader);
                        }

                        // The guarantors are saved together in one call; the count is ignored.
                        await dbContextScope.SaveChangesAsync(serviceHeader);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Adds one trend row per DTO with CreditScore, Month, PPI and PPIRank exactly as given.
        /// There is no ordering or de-duplication by month. As with the other child updates, an
        /// empty Id or an empty list writes nothing and still returns true.
        /// </summary>
        public async Task<Boolean> UpdateCreditInformationQueryMetroScoreTrendsAsync(Guid creditInformationQueryId, List<CreditInformationQueryMetroScoreTrendDTO> creditInformationQueryMetroScoreTrendDTOs, ServiceHeader serviceHeader)
        {
            if (creditInformationQueryId != Guid.Empty)
            {
                if (creditInformationQueryMetroScoreTrendDTOs != null && creditInformationQueryMetroScoreTrendDTOs.Any())
                {
                    using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
                    {
                        foreach (var creditInformationQueryMetroScoreTrendDTO in creditInformationQueryMetroScoreTrendDTOs)
                        {
                            var creditInformationQueryMetroScoreTrend = CreditInformationQueryMetroScoreTrendFactory.
                                CreateCreditInformationQueryMetroScoreTrend(creditInformationQueryId,
                                                                            creditInformationQueryMetroScoreTrendDTO.CreditScore,
                                                                            creditInformationQueryMetroScoreTrendDTO.Month,
                                                                            creditInformationQueryMetroScoreTrendDTO.PPI,
                                                                            creditInformationQueryMetroScoreTrendDTO.PPIRank);

                            _creditInformationQueryMetroScoreTrendRepository.Add(creditInformationQueryMetroScoreTrend, serviceHeader);
                        }

                        await dbContextScope.SaveChangesAsync(serviceHeader);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Adds one monthly score row per DTO, keeping only CreditScore and Month. Existing rows
        /// for the query are left in place, so repeated calls accumulate.
        /// </summary>
        public async Task<Boolean> UpdateCreditInformationQueryMonthlyScoresAsync(Guid creditInformationQueryId, List<CreditInformationQueryMonthlyScoreDTO> creditInformationQueryMonthlyScoreDTOs, ServiceHeader serviceHeader)
        {
            if (creditInformationQueryId != Guid.Empty)
            {
                if (creditInformationQueryMonthlyScoreDTOs != null && creditInformationQueryMonthlyScoreDTOs.Any())
                {
                    using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
                    {
                        foreach (var creditInformationQueryMonthlyScoreDTO in creditInformationQueryMonthlyScoreDTOs)
                        {
                            var creditInformationQueryMonthlyScore = CreditInformationQueryMonthlyScoreFactory.
                                CreateCreditInformationQueryMonthlyScore(creditInformationQueryId,
                                                                         creditInformationQueryMonthlyScoreDTO.CreditScore,
                                                                         creditInformationQueryMonthlyScoreDTO.Month);

                            _creditInformationQueryMonthlyScoreRepository.Add(creditInformationQueryMonthlyScore, serviceHeader);
                        }

                        await dbContextScope.SaveChangesAsync(serviceHeader);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Adds one stakeholder row per DTO with identity type, identity number and
        /// StakeholderType. It follows the same empty-input and return rules as the other child
        /// updates.
        /// </summary>
        public async Task<Boolean> UpdateCreditInformationQueryStakeholdersAsync(Guid creditInformationQueryId, List<CreditInformationQueryStakeholderDTO> creditInformationQueryStakeholderDTOs, ServiceHeader serviceHeader)
        {
            if (creditInformationQueryId != Guid.Empty)
            {
                if (creditInformationQueryStakeholderDTOs != null && creditInformationQueryStakeholderDTOs.Any())
                {
                    using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
                    {
                        foreach (var creditInformationQueryStakeholderDTO in creditInformationQueryStakeholderDTOs)
                        {
                            var creditInformationQueryStakeholder = CreditInformationQueryStakeholderFactory.
                                CreateCreditInformationQueryStakeholder(creditInformationQueryId,
                                                                        creditInformationQueryStakeholderDTO.IdentityType,
                                                                        creditInformationQueryStakeholderDTO.IdentityNumber,
                                                                        creditInformationQueryStakeholderDTO.StakeholderType);

                            _creditInformationQueryStakeholderRepository.Add(creditInformationQueryStakeholder, serviceHeader);
                        }

                        await dbContextScope.SaveChangesAsync(serviceHeader);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Wallet reply handling for credit information queries. The text is appended to
        /// ThirdPartyWalletResponse, and Successful or Failed is set only on a callback. After a
        /// successful callback the broker gets CreditInformationQueryThirdPartyResponse.
        /// </summary>
        public async Task<Boolean> UpdateCreditInformationQueryThirdPartyWalletResponseAsync(Guid creditInformationQueryId, String status, String thirdPartyWalletResponse, Boolean isCallback, ServiceHeader serviceHeader)
        {
            Boolean success = false;
            Boolean proceed = false;

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                var dao = await _creditInformationQueryRepository.GetAsync(creditInformationQueryId, serviceHeader);

                if (dao != null)
                {
                    dao.ThirdPartyWalletResponse += thirdPartyWalletResponse;

                    if (isCallback)
                    {
                        // Same case-insensitive "success" test as the other wallet handlers. A
                        // null status with isCallback true throws here, inside the scope and
                        // before any save.
                        if (status.Equals("success", StringComparison.OrdinalIgnoreCase))
                        {
                            dao.Status = CreditReferenceBureauQueryStatus.Successful.ToByte();
                            proceed = true;
                        }
                        else
                        {
                            dao.Status = CreditReferenceBureauQueryStatus.Failed.ToByte();
                        }
                    }
                }

                // Saved even when the Id matched nothing. success then reflects only the save
                // count, and proceed stays false.
                var savedCount = await dbContextScope.SaveChangesAsync(serviceHeader);
                success = savedCount >= 0;
            }

            if (success && proceed)
            {
                _brokerService.ProcessCreditReferenceBureauQueries(DMLCommand.Update, MessageCategory.CreditInformationQueryThirdPartyResponse, serviceHeader, creditInformationQueryId);
            }

            return success;
        }

        #endregion

        #region Credit Report Query Management

        /// <summary>
        /// Records a credit report request with the query type fixed to ReportGenerator. Reason,
        /// identity and LoanAmount come from the caller. As in the other Add methods, the wallet
        /// charge under CreditReportQuery follows only when the projection is non-null.
        /// </summary>
        public async Task<CreditReportQueryDTO> AddNewCreditReportQueryAsync(CreditReportQueryDTO creditReportQueryDTO, ServiceHeader serviceHeader)
        {
            if (creditReportQueryDTO == null)
                return null;

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                var creditReportQuery = CreditReportQueryFactory.CreateCreditReportQuery(CreditReportQueryType.ReportGenerator.ToByte(),
                                                                                         creditReportQueryDTO.ReportReason,
                                                                                         creditReportQueryDTO.IdentityType,
                                                                                         creditReportQueryDTO.IdentityNumber,
                                                                                         creditReportQueryDTO.LoanAmount);
                _creditReportQueryRepository.Add(creditReportQuery, serviceHeader);

                var result = await dbContextScope.SaveChangesAsync(serviceHeader);
                creditReportQueryDTO = result >= 0 ? creditReportQuery.ProjectedAs<CreditReportQueryDTO>() : null;
            }

            if (creditReportQueryDTO != null)
            {
                _brokerService.ProcessChargeWalletRequests(DMLCommand.Update, (int)MessageCategory.CreditReportQuery, serviceHeader, creditReportQueryDTO.Id);
            }

            return creditReportQueryDTO;
        }

        /// <summary>
        /// Wallet reply handling for credit report queries: the text is appended, the status
        /// changes only on a callback, and the broker gets CreditReportQueryThirdPartyResponse only
        /// after a successful callback.
        /// </summary>
        public async Task<Boolean> UpdateCreditReportQueryThirdPartyWalletResponseAsync(Guid creditReportQueryId, String status, String thirdPartyWalletResponse, Boolean isCallback, ServiceHeader serviceHeader)
        {
            Boolean success = false;
            Boolean proceed = false;

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                var dao = await _creditReportQueryRepository.GetAsync(creditReportQueryId, serviceHeader);

                if (dao != null)
                {
                    dao.ThirdPartyWalletResponse += thirdPartyWalletResponse;

                    if (isCallback)
                    {
                        if (status.Equals("success", StringComparison.OrdinalIgnoreCase))
                        {
                            dao.Status = CreditReferenceBureauQueryStatus.Successful.ToByte();
                            proceed = true;
                        }
                        else
                        {
                            dao.Status = CreditReferenceBureauQueryStatus.Failed.ToByte();
                        }
                    }
                }

                var savedCount = await dbContextScope.SaveChangesAsync(serviceHeader);
                success = savedCount >= 0;
            }

            if (success && proceed)
            {
                _brokerService.ProcessCreditReferenceBureauQueries(DMLCommand.Update, MessageCategory.CreditReportQueryThirdPartyResponse, serviceHeader, creditReportQueryId);
            }

            return success;
        }

        /// <summary>
        /// Paged credit report queries, filtered and ordered like the other Find…Queries lists.
        /// </summary>
        public async Task<PageCollectionInfo<CreditReportQueryDTO>> FindCreditReportQueriesAsync(int status, DateTime startDate, DateTime endDate, String text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<CreditReportQuery> specification = CreditReportQuerySpecifications.FullText(status, startDate, endDate, text);

                List<String> orderBy = new List<String> { "SequentialId" };
                var pagedResult = await _creditReportQueryRepository.AllMatchingPagedAsync(specification, pageIndex, pageSize, orderBy, false, serviceHeader);

                if (pagedResult != null)
                {
                    var collectionDTO = pagedResult.PageCollection.ProjectedAsCollection<CreditReportQueryDTO>();
                    var countDTO = pagedResult.ItemsCount;

                    return new PageCollectionInfo<CreditReportQueryDTO>
                    {
                        PageCollection = collectionDTO,
                        ItemsCount = countDTO,
                    };
                }
                return null;
            }
        }

        /// <summary>
        /// Single credit report query by Id. Guid.Empty returns null without opening a scope.
        /// </summary>
        public async Task<CreditReportQueryDTO> FindCreditReportQueryAsync(Guid creditReportQueryId, ServiceHeader serviceHeader)
        {
            if (creditReportQueryId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var dao = await _creditReportQueryRepository.GetAsync(creditReportQueryId, serviceHeader);
                return dao != null ? dao.ProjectedAs<CreditReportQueryDTO>() : null;
            }
        }

        /// <summary>
        /// Batch of credit report queries still awaiting third-party notification, limited by
        /// daysCap and pageSize.
        /// </summary>
        public async Task<PageCollectionInfo<CreditReportQueryDTO>> FindThirdPartyNotifiableCreditReportQueriesAsync(int pageSize, int daysCap, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<CreditReportQuery> specification = CreditReportQuerySpecifications.ThirdPartyNotifiableQueries(daysCap);

                List<String> orderBy = new List<String> { "SequentialId" };
                var pagedResult = await _creditReportQueryRepository.AllMatchingRandomAsync(specification, pageSize, orderBy, true, serviceHeader);

                if (pagedResult != null)
                {
                    var collectionDTO = pagedResult.PageCollection.ProjectedAsCollection<CreditReportQueryDTO>();
                    var countDTO = pagedResult.ItemsCount;

                    return new PageCollectionInfo<CreditReportQueryDTO>
                    {
                        PageCollection = collectionDTO,
                        ItemsCount = countDTO,
                    };
                }
                return null;
            }
        }

        /// <summary>
        /// Stores the bureau's credit report result and marks it Completed. Besides the usual
        /// result fields, it records ReferenceNumber and Encoding plus the file name, title,
        /// description and MIME type. The file content itself is not handled in this method. The
        /// result is true only when the save reports more than zero changes.
        /// </summary>
        public async Task<Boolean> SyncCreditReportQueryAsync(CreditReportQueryDTO creditReportQueryDTO, ServiceHeader serviceHeader)
        {
            Boolean result = false;

            if (creditReportQueryDTO == null)
                return result;

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                var dao = await _creditReportQueryRepository.GetAsync(creditReportQueryDTO.Id, serviceHeader);

                if (dao != null)
                {
                    dao.Status = CreditReferenceBureauQueryStatus.Completed.ToByte();
                    dao.TransactionId = creditReportQueryDTO.TransactionId;
                    dao.ReferenceNumber = creditReportQueryDTO.ReferenceNumber;
                    dao.Encoding = creditReportQueryDTO.Encoding;

                    dao.HasError = creditReportQueryDTO.HasError;
                    dao.APICode = creditReportQueryDTO.APICode;
                    dao.APICodeDescription = creditReportQueryDTO.APICodeDescription;
                    dao.ThirdPartyResponse = creditReportQueryDTO.ThirdPartyResponse;

                    dao.FileName = creditReportQueryDTO.FileName;
                    dao.FileTitle = creditReportQueryDTO.FileTitle;
                    dao.FileDescription = creditReportQueryDTO.FileDescription;
                    dao.FileMIMEType = creditReportQueryDTO.FileMIMEType;

                    var status = await dbContextScope.SaveChangesAsync(serviceHeader);
                    result = status > 0 ? true : false;
                }
            }
            return result;
        }

        #endregion

        #region Delinquency Status Query Management

        /// <summary>
        /// Records a delinquency status request with the type fixed to DelinquencyStatus, taking
        /// identity and LoanAmount from the caller, then requests the wallet charge under
        /// DelinquencyStatusQuery.
        /// </summary>
        public async Task<DelinquencyStatusQueryDTO> AddNewDelinquencyStatusQueryAsync(DelinquencyStatusQueryDTO delinquencyStatusQueryDTO, ServiceHeader serviceHeader)
        {
            if (delinquencyStatusQueryDTO == null)
                return null;

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                var delinquencyStatusQuery = DelinquencyStatusQueryFactory.CreateDelinquencyStatusQuery(DelinquencyStatusQueryType.DelinquencyStatus.ToByte(),
                                                                                                        delinquencyStatusQueryDTO.IdentityType,
                                                                                                        delinquencyStatusQueryDTO.IdentityNumber,
                                                                                                        delinquencyStatusQueryDTO.LoanAmount);
                _delinquencyStatusQueryRepository.Add(delinquencyStatusQuery, serviceHeader);

                var result = await dbContextScope.SaveChangesAsync(serviceHeader);
                delinquencyStatusQueryDTO = result >= 0 ? delinquencyStatusQuery.ProjectedAs<DelinquencyStatusQueryDTO>() : null;
            }

            if (delinquencyStatusQueryDTO != null)
            {
                _brokerService.ProcessChargeWalletRequests(DMLCommand.Update, (int)MessageCategory.DelinquencyStatusQuery, serviceHeader, delinquencyStatusQueryDTO.Id);
            }

            return delinquencyStatusQueryDTO;
        }

        /// <summary>
        /// Wallet reply handling for delinquency status queries. Unlike the consumer score, credit
        /// information, credit report and identity verification handlers, this one replaces
        /// ThirdPartyWalletResponse rather than appending. After a callback only the callback's
        /// text remains.
        /// </summary>
        public async Task<Boolean> UpdateDelinquencyStatusQueryThirdPartyWalletResponseAsync(Guid delinquencyStatusQueryId, String status, String thirdPartyWalletResponse, Boolean isCallback, ServiceHeader serviceHeader)
        {
            Boolean success = false;
            Boolean proceed = false;

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                var dao = await _delinquencyStatusQueryRepository.GetAsync(delinquencyStatusQueryId, serviceHeader);

                if (dao != null)
                {
                    dao.ThirdPartyWalletResponse = thirdPartyWalletResponse;

                    if (isCallback)
                    {
                        // A case-insensitive "success" marks Successful and allows the broker
                        // call. Anything else marks Failed, and the reply text is still kept.
                        if (status.Equals("success", StringComparison.OrdinalIgnoreCase))
                        {
                            dao.Status = CreditReferenceBureauQueryStatus.Successful.ToByte();
                            proceed = true;
                        }
                        else
                        {
                            dao.Status = CreditReferenceBureauQueryStatus.Failed.ToByte();
                        }
                    }
                }

                // The save runs even for an unknown Id. The caller cannot tell a missing row from
                // a saved reply, because both return true when the count is zero or more.
                var savedCount = await dbContextScope.SaveChangesAsync(serviceHeader);
                success = savedCount >= 0;
            }

            if (success && proceed)
            {
                _brokerService.ProcessCreditReferenceBureauQueries(DMLCommand.Update, MessageCategory.DelinquencyStatusQueryThirdPartyResponse, serviceHeader, delinquencyStatusQueryId);
            }

            return success;
        }

        /// <summary>
        /// Writes DelinquencyCode and DelinquencySummary together with the common result fields and
        /// marks the query Completed. It returns false for a null DTO, an unknown Id or a save that
        /// reports no changes.
        /// </summary>
        public async Task<Boolean> SyncDelinquencyStatusQueryAsync(DelinquencyStatusQueryDTO delinquencyStatusQueryDTO, ServiceHeader serviceHeader)
        {
            var saved = false;

            if (delinquencyStatusQueryDTO == null)
                return saved;

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                var dao = await _delinquencyStatusQueryRepository.GetAsync(delinquencyStatusQueryDTO.Id, serviceHeader);

                if (dao != null)
                {
                    dao.Status = CreditReferenceBureauQueryStatus.Completed.ToByte();
                    dao.TransactionId = delinquencyStatusQueryDTO.TransactionId;
                    dao.DelinquencyCode = delinquencyStatusQueryDTO.DelinquencyCode;
                    dao.DelinquencySummary = delinquencyStatusQueryDTO.DelinquencySummary;
                    dao.HasError = delinquencyStatusQueryDTO.HasError;
                    dao.APICode = delinquencyStatusQueryDTO.APICode;
                    dao.APICodeDescription = delinquencyStatusQueryDTO.APICodeDescription;
                    dao.ThirdPartyResponse = delinquencyStatusQueryDTO.ThirdPartyResponse;

                    var status = await dbContextScope.SaveChangesAsync(serviceHeader);
                    saved = status > 0 ? true : false;
                }
            }
            return saved;
        }

        /// <summary>
        /// Paged delinquency status queries, with the same filter, order and null handling as the
        /// other query lists.
        /// </summary>
        public async Task<PageCollectionInfo<DelinquencyStatusQueryDTO>> FindDelinquencyStatusQueriesAsync(int status, DateTime startDate, DateTime endDate, String text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<DelinquencyStatusQuery> specification = DelinquencyStatusQuerySpecifications.FullText(status, startDate, endDate, text);

                List<String> orderBy = new List<String> { "SequentialId" };
                var pagedResult = await _delinquencyStatusQueryRepository.AllMatchingPagedAsync(specification, pageIndex, pageSize, orderBy, false, serviceHeader);

                if (pagedResult != null)
                {
                    var collectionDTO = pagedResult.PageCollection.ProjectedAsCollection<DelinquencyStatusQueryDTO>();
                    var countDTO = pagedResult.ItemsCount;

                    return new PageCollectionInfo<DelinquencyStatusQueryDTO>
                    {
                        PageCollection = collectionDTO,
                        ItemsCount = countDTO,
                    };
                }
                return null;
            }
        }

        /// <summary>
        /// Single delinquency status query by Id. Guid.Empty and unknown Ids both give null.
        /// </summary>
        public async Task<DelinquencyStatusQueryDTO> FindDelinquencyStatusQueryAsync(Guid delinquencyStatusQueryId, ServiceHeader serviceHeader)
        {
            if (delinquencyStatusQueryId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var dao = await _delinquencyStatusQueryRepository.GetAsync(delinquencyStatusQueryId, serviceHeader);
                return dao != null ? dao.ProjectedAs<DelinquencyStatusQueryDTO>() : null;
            }
        }

        /// <summary>
        /// Batch of delinquency status queries still awaiting third-party notification, limited by
        /// daysCap and pageSize.
        /// </summary>
        public async Task<PageCollectionInfo<DelinquencyStatusQueryDTO>> FindThirdPartyNotifiableDelinquencyStatusQueriesAsync(int pageSize, int daysCap, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<DelinquencyStatusQuery> specification = DelinquencyStatusQuerySpecifications.ThirdPartyNotifiableQueries(daysCap);

                List<String> orderBy = new List<String> { "SequentialId" };
                var pagedResult = await _delinquencyStatusQueryRepository.AllMatchingRandomAsync(specification, pageSize, orderBy, true, serviceHeader);

                if (pagedResult != null)
                {
                    var collectionDTO = pagedResult.PageCollection.ProjectedAsCollection<DelinquencyStatusQueryDTO>();
                    var countDTO = pagedResult.ItemsCount;

                    return new PageCollectionInfo<DelinquencyStatusQueryDTO>
                    {
                        PageCollection = collectionDTO,
                        ItemsCount = countDTO,
                    };
                }
                return null;
            }
        }

        #endregion

        #region Identity Scrub Query Management

        /// <summary>
        /// Records an identity scrub request with the type fixed to IdentityScrub. Only identity
        /// type and number are taken from the caller. The wallet charge under IdentityScrubQuery
        /// follows a non-null projection.
        /// </summary>
        public async Task<IdentityScrubQueryDTO> AddNewIdentityScrubQueryAsync(IdentityScrubQueryDTO identityScrubQueryDTO, ServiceHeader serviceHeader)
        {
            if (identityScrubQueryDTO == null)
                return null;

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                var identityScrubQuery = IdentityScrubQueryFactory.CreateIdentityScrubQuery(IdentityScrubQueryType.IdentityScrub.ToByte(),
                                                                                            identityScrubQueryDTO.IdentityType,
                                                                                            identityScrubQueryDTO.IdentityNumber);

                _identityScrubQueryRepository.Add(identityScrubQuery, serviceHeader);

                var result = await dbContextScope.SaveChangesAsync(serviceHeader);
                identityScrubQueryDTO = result >= 0 ? identityScrubQuery.ProjectedAs<IdentityScrubQueryDTO>() : null;
            }

            if (identityScrubQueryDTO != null)
            {
                _brokerService.ProcessChargeWalletRequests(DMLCommand.Update, (int)MessageCategory.IdentityScrubQuery, serviceHeader, identityScrubQueryDTO.Id);
            }

            return identityScrubQueryDTO;
        }

        /// <summary>
        /// Copies the scrub result onto the stored row and marks it Completed: name, birth date,
        /// gender, phone, email, employment and both addresses. Rows inserted by
        /// SyncCreditInformationQueryAsync are already Completed and are not passed through here.
        /// </summary>
        public async Task<Boolean> SyncIdentityScrubQueryAsync(IdentityScrubQueryDTO identityScrubQueryDTO, ServiceHeader serviceHeader)
        {
            var saved = false;

            if (identityScrubQueryDTO == null)
                return saved;

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                var dao = await _identityScrubQueryRepository.GetAsync(identityScrubQueryDTO.Id, serviceHeader);

                if (dao != null)
                {
                    dao.Status = CreditReferenceBureauQueryStatus.Completed.ToByte();
                    dao.TransactionId = identityScrubQueryDTO.TransactionId;
                    dao.FullName = identityScrubQueryDTO.FullName;
                    dao.DateOfBirth = identityScrubQueryDTO.DateOfBirth;
                    dao.Gender = identityScrubQueryDTO.Gender;
                    dao.Phone = identityScrubQueryDTO.Phone;
                    dao.Email = identityScrubQueryDTO.Email;
                    dao.EmploymentDate = identityScrubQueryDTO.EmploymentDate;
                    dao.EmploymentName = identityScrubQueryDTO.EmploymentName;
                    dao.PostalAddress = identityScrubQueryDTO.PostalAddress;
                    dao.PhysicalAddress = identityScrubQueryDTO.PhysicalAddress;
                    dao.HasError = identityScrubQueryDTO.HasError;
                    dao.APICode = identityScrubQueryDTO.APICode;
                    dao.APICodeDescription = identityScrubQueryDTO.APICodeDescription;
                    dao.ThirdPartyResponse = identityScrubQueryDTO.ThirdPartyResponse;

                    var status = await dbContextScope.SaveChangesAsync(serviceHeader);
                    saved = status > 0 ? true : false;
                }
            }
            return saved;
        }

        /// <summary>
        /// Wallet reply handling for identity scrub queries. Like the delinquency handler, it
        /// replaces ThirdPartyWalletResponse instead of appending, so an earlier reply is lost once
        /// a callback arrives.
        /// </summary>
        public async Task<Boolean> UpdateIdentityScrubQueryThirdPartyWalletResponseAsync(Guid identityScrubQueryId, String status, String thirdPartyWalletResponse, Boolean isCallback, ServiceHeader serviceHeader)
        {
            Boolean success = false;
            Boolean proceed = false;

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                var dao = await _identityScrubQueryRepository.GetAsync(identityScrubQueryId, serviceHeader);

                if (dao != null)
                {
                    dao.ThirdPartyWalletResponse = thirdPartyWalletResponse;

                    if (isCallback)
                    {
                        if (status.Equals("success", StringComparison.OrdinalIgnoreCase))
                        {
                            dao.Status = CreditReferenceBureauQueryStatus.Successful.ToByte();
                            proceed = true;
                        }
                        else
                        {
                            dao.Status = CreditReferenceBureauQueryStatus.Failed.ToByte();
                        }
                    }
                }

                // As in the other handlers, the save and the return of true happen even when no
                // row matched.
                var savedCount = await dbContextScope.SaveChangesAsync(serviceHeader);
                success = savedCount >= 0;
            }

            if (success && proceed)
            {
                _brokerService.ProcessCreditReferenceBureauQueries(DMLCommand.Update, MessageCategory.IdentityScrubQueryThirdPartyResponse, serviceHeader, identityScrubQueryId);
            }

            return success;
        }

        /// <summary>
        /// Paged identity scrub queries filtered by status, dates and text, ordered on
        /// SequentialId.
        /// </summary>
        public async Task<PageCollectionInfo<IdentityScrubQueryDTO>> FindIdentityScrubQueriesAsync(int status, DateTime startDate, DateTime endDate, String text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<IdentityScrubQuery> specification = IdentityScrubQuerySpecifications.FullText(status, startDate, endDate, text);

                List<String> orderBy = new List<String> { "SequentialId" };
                var pagedResult = await _identityScrubQueryRepository.AllMatchingPagedAsync(specification, pageIndex, pageSize, orderBy, false, serviceHeader);

                if (pagedResult != null)
                {
                    var collectionDTO = pagedResult.PageCollection.ProjectedAsCollection<IdentityScrubQueryDTO>();
                    var countDTO = pagedResult.ItemsCount;

                    return new PageCollectionInfo<IdentityScrubQueryDTO>
                    {
                        PageCollection = collectionDTO,
                        ItemsCount = countDTO,
                    };
                }
                return null;
            }
        }

        /// <summary>
        /// Looks up a scrub query by the bureau's TransactionId. It returns a DTO only when exactly
        /// one row matches. Zero matches and several matches both give null, so a duplicated
        /// transaction id reads as not found. The transactionId is passed to the specification
        /// without a null or empty check.
        /// </summary>
        public async Task<IdentityScrubQueryDTO> FindIdentityScrubQueryAsync(String transactionId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = IdentityScrubQuerySpecifications.TransactionId(transactionId);

                var daos = await _identityScrubQueryRepository.AllMatchingAsync(specification, serviceHeader);

                if (daos != null && daos.Any() && daos.Count == 1)
                {
                    return daos.FirstOrDefault().ProjectedAs<IdentityScrubQueryDTO>();
                }
                return null;
            }
        }

        /// <summary>
        /// Guid overload of the scrub lookup. Guid.Empty returns null before any scope is opened.
        /// </summary>
        public async Task<IdentityScrubQueryDTO> FindIdentityScrubQueryAsync(Guid identityScrubQueryId, ServiceHeader serviceHeader)
        {
            if (identityScrubQueryId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var dao = await _identityScrubQueryRepository.GetAsync(identityScrubQueryId, serviceHeader);
                return dao != null ? dao.ProjectedAs<IdentityScrubQueryDTO>() : null;
            }
        }

        /// <summary>
        /// Batch of identity scrub queries still awaiting third-party notification, limited by
        /// daysCap and pageSize.
        /// </summary>
        public async Task<PageCollectionInfo<IdentityScrubQueryDTO>> FindThirdPartyNotifiableIdentityScrubQueriesAsync(int pageSize, int daysCap, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<IdentityScrubQuery> specification = IdentityScrubQuerySpecifications.ThirdPartyNotifiableQueries(daysCap);

                List<String> orderBy = new List<String> { "SequentialId" };
                var pagedResult = await _identityScrubQueryRepository.AllMatchingRandomAsync(specification, pageSize, orderBy, true, serviceHeader);

                if (pagedResult != null)
                {
                    var collectionDTO = pagedResult.PageCollection.ProjectedAsCollection<IdentityScrubQueryDTO>();
                    var countDTO = pagedResult.ItemsCount;

                    return new PageCollectionInfo<IdentityScrubQueryDTO>
                    {
                        PageCollection = collectionDTO,
                        ItemsCount = countDTO,
                    };
                }
                return null;
            }
        }

        #endregion

        #region Identity Verification Query Management

        /// <summary>
        /// Records an identity verification request with the type fixed to Default. Before the save
        /// it gives the row three new sequential Guids for signature, photo and fingerprint, so the
        /// DTO returned and sent to the wallet charge already carries all three Ids.
        /// </summary>
        public async Task<IdentityVerificationQueryDTO> AddNewIdentityVerificationQueryAsync(IdentityVerificationQueryDTO identityVerificationQueryDTO, ServiceHeader serviceHeader)
        {
            if (identityVerificationQueryDTO == null)
                return null;

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                var identityVerificationQuery = IdentityVerificationQueryFactory.CreateIdentityVerificationQuery(IdentityVerificationQueryType.Default.ToByte(),
                                                                                                                  identityVerificationQueryDTO.IdentityType,
                                                                                                                  identityVerificationQueryDTO.IdentityNumber);

                identityVerificationQuery.SignatureId = IdentityGenerator.NewSequentialGuid();
                identityVerificationQuery.PhotoId = IdentityGenerator.NewSequentialGuid();
                identityVerificationQuery.FingerprintId = IdentityGenerator.NewSequentialGuid();

                _identityVerificationQueryRepository.Add(identityVerificationQuery, serviceHeader);

                var result = await dbContextScope.SaveChangesAsync(serviceHeader);
                identityVerificationQueryDTO = result >= 0 ? identityVerificationQuery.ProjectedAs<IdentityVerificationQueryDTO>() : null;
            }

            if (identityVerificationQueryDTO != null)
            {
                _brokerService.ProcessChargeWalletRequests(DMLCommand.Update, (int)MessageCategory.IdentityVerificationQuery, serviceHeader, identityVerificationQueryDTO.Id);
            }

            return identityVerificationQueryDTO;
        }

        /// <summary>
        /// Wallet reply handling for identity verification queries. The text is appended, and the
        /// broker gets IdentityVerificationQueryThirdPartyResponse only after a successful
        /// callback.
        /// </summary>
        public async Task<Boolean> UpdateIdentityVerificationQueryThirdPartyWalletResponseAsync(Guid identityVerificationQueryId, String status, String thirdPartyWalletResponse, Boolean isCallback, ServiceHeader serviceHeader)
        {
            Boolean success = false;
            Boolean proceed = false;

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                var dao = await _identityVerificationQueryRepository.GetAsync(identityVerificationQueryId, serviceHeader);

                if (dao != null)
                {
                    dao.ThirdPartyWalletResponse += thirdPartyWalletResponse;

                    if (isCallback)
                    {
                        if (status.Equals("success", StringComparison.OrdinalIgnoreCase))
                        {
                            dao.Status = CreditReferenceBureauQueryStatus.Successful.ToByte();
                            proceed = true;
                        }
                        else
                        {
                            dao.Status = CreditReferenceBureauQueryStatus.Failed.ToByte();
                        }
                    }
                }

                var savedCount = await dbContextScope.SaveChangesAsync(serviceHeader);
                success = savedCount >= 0;
            }

            if (success && proceed)
            {
                _brokerService.ProcessCreditReferenceBureauQueries(DMLCommand.Update, MessageCategory.IdentityVerificationQueryThirdPartyResponse, serviceHeader, identityVerificationQueryId);
            }

            return success;
        }

        /// <summary>
        /// Copies the verification result onto the stored row and marks it Completed, including
        /// Error and ErrorMessage alongside HasError. The signature, photo and fingerprint Ids set
        /// at creation are left unchanged. The result is true only when the save reports more than
        /// zero changes.
        /// </summary>
        public async Task<Boolean> SyncIdentityVerificationQueryAsync(IdentityVerificationQueryDTO identityVerificationQueryDTO, ServiceHeader serviceHeader)
        {
            var saved = false;

            if (identityVerificationQueryDTO == null)
                return saved;

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                var dao = await _identityVerificationQueryRepository.GetAsync(identityVerificationQueryDTO.Id, serviceHeader);

                if (dao != null)
                {
                    dao.Status = CreditReferenceBureauQueryStatus.Completed.ToByte();
                    dao.TransactionId = identityVerificationQueryDTO.TransactionId;
                    dao.IdentityNumber = identityVerificationQueryDTO.IdentityNumber;
                    dao.Gender = identityVerificationQueryDTO.Gender;
                    dao.FirstName = identityVerificationQueryDTO.FirstName;
                    dao.LastName = identityVerificationQueryDTO.LastName;
                    dao.OtherName = identityVerificationQueryDTO.OtherName;
                    dao.Surname = identityVerificationQueryDTO.Surname;
                    dao.Gender = identityVerificationQueryDTO.Gender;
                    dao.DateOfIssue = identityVerificationQueryDTO.DateOfIssue;
                    dao.DateOfBirth = identityVerificationQueryDTO.DateOfBirth;
                    dao.DateOfDeath = identityVerificationQueryDTO.DateOfDeath;
                    dao.Citizenship = identityVerificationQueryDTO.Citizenship;
                    dao.Clan = identityVerificationQueryDTO.Clan;
                    dao.Error = identityVerificationQueryDTO.Error;
                    dao.ErrorMessage = identityVerificationQueryDTO.ErrorMessage;
                    dao.EthnicGroup = identityVerificationQueryDTO.EthnicGroup;
                    dao.Family = identityVerificationQueryDTO.Family;
                    dao.Occupation = identityVerificationQueryDTO.Occupation;
                    dao.PlaceOfBirth = identityVerificationQueryDTO.PlaceOfBirth;
                    dao.PlaceOfDeath = identityVerificationQueryDTO.PlaceOfDeath;
                    dao.PlaceOfLive = identityVerificationQueryDTO.PlaceOfLive;
                    dao.RegOffice = identityVerificationQueryDTO.RegOffice;
                    dao.SerialNumber = identityVerificationQueryDTO.SerialNumber;
                    dao.HasError = identityVerificationQueryDTO.HasError;
                    dao.APICode = identityVerificationQueryDTO.APICode;
                    dao.APICodeDescription = identityVerificationQueryDTO.APICodeDescription;
                    dao.ThirdPartyResponse = identityVerificationQueryDTO.ThirdPartyResponse;

                    var status = await dbContextScope.SaveChangesAsync(serviceHeader);
                    saved = status > 0 ? true : false;
                }
            }
            return saved;
        }

        /// <summary>
        /// Paged identity verification queries, with the same filter, order and null handling as
        /// the other query lists.
        /// </summary>
        public async Task<PageCollectionInfo<IdentityVerificationQueryDTO>> FindIdentityVerificationQueriesAsync(int status, DateTime startDate, DateTime endDate, String text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<IdentityVerificationQuery> specification = IdentityVerificationQuerySpecifications.FullText(status, startDate, endDate, text);

                List<String> orderBy = new List<String> { "SequentialId" };
                var pagedResult = await _identityVerificationQueryRepository.AllMatchingPagedAsync(specification, pageIndex, pageSize, orderBy, false, serviceHeader);

                if (pagedResult != null)
                {
                    var collectionDTO = pagedResult.PageCollection.ProjectedAsCollection<IdentityVerificationQueryDTO>();
                    var countDTO = pagedResult.ItemsCount;

                    return new PageCollectionInfo<IdentityVerificationQueryDTO>
                    {
                        PageCollection = collectionDTO,
                        ItemsCount = countDTO,
                    };
                }
                return null;
            }
        }

        /// <summary>
        /// Looks up a verification query by TransactionId. As with the scrub version, only a single
        /// match is returned, and zero or several matches give null.
        /// </summary>
        public async Task<IdentityVerificationQueryDTO> FindIdentityVerificationQueryAsync(String transactionId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = IdentityVerificationQuerySpecifications.TransactionId(transactionId);

                var daos = await _identityVerificationQueryRepository.AllMatchingAsync(specification, serviceHeader);

                if (daos != null && daos.Any() && daos.Count == 1)
                {
                    return daos.FirstOrDefault().ProjectedAs<IdentityVerificationQueryDTO>();
                }
                return null;
            }
        }

        /// <summary>
        /// Guid overload of the verification lookup. An empty or unknown Id gives null.
        /// </summary>
        public async Task<IdentityVerificationQueryDTO> FindIdentityVerificationQueryAsync(Guid identityVerificationQueryId, ServiceHeader serviceHeader)
        {
            if (identityVerificationQueryId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var dao = await _identityVerificationQueryRepository.GetAsync(identityVerificationQueryId, serviceHeader);
                return dao != null ? dao.ProjectedAs<IdentityVerificationQueryDTO>() : null;
            }
        }

        /// <summary>
        /// Batch of identity verification queries still awaiting third-party notification, limited
        /// by daysCap and pageSize.
        /// </summary>
        public async Task<PageCollectionInfo<IdentityVerificationQueryDTO>> FindThirdPartyNotifiableIdentityVerificationQueriesAsync(int pageSize, int daysCap, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<IdentityVerificationQuery> specification = IdentityVerificationQuerySpecifications.ThirdPartyNotifiableQueries(daysCap);

                List<String> orderBy = new List<String> { "SequentialId" };
                var pagedResult = await _identityVerificationQueryRepository.AllMatchingRandomAsync(specification, pageSize, orderBy, true, serviceHeader);

                if (pagedResult != null)
                {
                    var collectionDTO = pagedResult.PageCollection.ProjectedAsCollection<IdentityVerificationQueryDTO>();
                    var countDTO = pagedResult.ItemsCount;

                    return new PageCollectionInfo<IdentityVerificationQueryDTO>
                    {
                        PageCollection = collectionDTO,
                        ItemsCount = countDTO,
                    };
                }
                return null;
            }
        }

        #endregion

        #region Credit Reference Bureau Data Submission Management

        /// <summary>
        /// Creates the submission schedule row for one DataReference. The uniqueness check runs
        /// first, in its own read-only scope, and an existing row with the same reference makes the
        /// method throw InvalidOperationException naming that row's description. Two concurrent
        /// calls for the same reference can both pass this check, because it and the insert are in
        /// separate scopes.
        /// </summary>
        public async Task<CreditReferenceBureauDataSubmissionDTO> AddNewCreditReferenceBureauDataSubmissionAsync(CreditReferenceBureauDataSubmissionDTO creditReferenceBureauDataSubmissionDTO, ServiceHeader serviceHeader)
        {
            if (creditReferenceBureauDataSubmissionDTO == null)
                return null;

            var existing = await FindCreditReferenceBureauDataSubmissionAsync(creditReferenceBureauDataSubmissionDTO.DataReference, serviceHeader);
            if (existing != null)
                throw new InvalidOperationException($"\'{existing.DataReferenceDescription}\' already exists!");

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                var dao = CreditReferenceBureauDataSubmissionFactory.CreateCreditReferenceBureauDataSubmission(creditReferenceBureauDataSubmissionDTO.DataReference,
                                                                                                               creditReferenceBureauDataSubmissionDTO.SubmissionType,
                                                                                                               creditReferenceBureauDataSubmissionDTO.NextSubmissionDate);

                // The next submission date is always set to today, whatever the DTO held, so a new
                // schedule counts as due from the day it is created.
                dao.NextSubmissionDate = DateTime.Today;
                // SubmissionType is derived, not taken from the caller. Nine data references give
                // Monthly and every other reference gives Daily. For example, GuarantorInformation
                // becomes Monthly, while DailyPaymentInformation, which is not in the list,
                // becomes Daily. PopulateJSONData handles both groups.
                dao.SubmissionType = dao.DataReference.In(CreditReferenceBureauDataReferenceType.IndividualConsumerEmployerAccountInformation.ToByte(),
                                                          CreditReferenceBureauDataReferenceType.NonIndividualConsumerAccountInformation.ToByte(),
                                                          CreditReferenceBureauDataReferenceType.GuarantorInformation.ToByte(),
                                                          CreditReferenceBureauDataReferenceType.BouncedCheckInformation.ToByte(),
                                                          CreditReferenceBureauDataReferenceType.CreditApplicationInformation.ToByte(),
                                                          CreditReferenceBureauDataReferenceType.StakeholderInformation.ToByte(),
                                                          CreditReferenceBureauDataReferenceType.FraudulentActivityInformation.ToByte(),
                                                          CreditReferenceBureauDataReferenceType.CollateralRegisterInformation.ToByte(),
                                                          CreditReferenceBureauDataReferenceType.GroupGuaranteeInformation.ToByte()) ? (Byte)SubmissionType.Monthly : (Byte)SubmissionType.Daily;

                _creditReferenceBureauDataSubmissionRepository.Add(dao, serviceHeader);

                var status = await dbContextScope.SaveChangesAsync(serviceHeader);
                // The returned DTO reflects the derived type and today's date, not the values the
                // caller sent.
                return status >= 0 ? dao.ProjectedAs<CreditReferenceBureauDataSubmissionDTO>() : null;
            }
        }

        /// <summary>
        /// Updates a schedule row. A null DTO or Guid.Empty returns false. A reference already held
        /// by a different Id throws, while a row keeping its own reference passes the check. An
        /// unknown Id returns false after the check.
        /// </summary>
        public async Task<Boolean> UpdateCreditReferenceBureauDataSubmissionAsync(CreditReferenceBureauDataSubmissionDTO creditReferenceBureauDataSubmissionDTO, ServiceHeader serviceHeader)
        {
            if (creditReferenceBureauDataSubmissionDTO == null || creditReferenceBureauDataSubmissionDTO.Id == Guid.Empty)
                return false;

            var existing = await FindCreditReferenceBureauDataSubmissionAsync(creditReferenceBureauDataSubmissionDTO.DataReference, serviceHeader);
            if (existing != null)
                if (!existing.Id.Equals(creditReferenceBureauDataSubmissionDTO.Id))
                    throw new InvalidOperationException($"\'{existing.DataReferenceDescription}\' already exists!");

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                var dao = await _creditReferenceBureauDataSubmissionRepository.GetAsync(creditReferenceBureauDataSubmissionDTO.Id, serviceHeader);

                if (dao != null)
                {
                    // A new item is built from the DTO and then handed, together with the loaded
                    // row, to the repository's Merge, so the values written come from this item.
                    var origItem = CreditReferenceBureauDataSubmissionFactory.CreateCreditReferenceBureauDataSubmission(creditReferenceBureauDataSubmissionDTO.DataReference,
                                                                                                                        creditReferenceBureauDataSubmissionDTO.SubmissionType,
                                                                                                                        creditReferenceBureauDataSubmissionDTO.NextSubmissionDate);

                    // The stored NextSubmissionDate is carried over, so a caller cannot move the
                    // schedule through this method. The type is derived again from DataReference
                    // with the same Monthly/Daily split used in the Add method.
                    origItem.NextSubmissionDate = dao.NextSubmissionDate;
                    origItem.SubmissionType = origItem.DataReference.In(CreditReferenceBureauDataReferenceType.IndividualConsumerEmployerAccountInformation.ToByte(),
                                                                        CreditReferenceBureauDataReferenceType.NonIndividualConsumerAccountInformation.ToByte(),
                                                                        CreditReferenceBureauDataReferenceType.GuarantorInformation.ToByte(),
                                                                        CreditReferenceBureauDataReferenceType.BouncedCheckInformation.ToByte(),
                                                                        CreditReferenceBureauDataReferenceType.CreditApplicationInformation.ToByte(),
                                                                        CreditReferenceBureauDataReferenceType.StakeholderInformation.ToByte(),
                                                                        CreditReferenceBureauDataReferenceType.FraudulentActivityInformation.ToByte(),
                                                                        CreditReferenceBureauDataReferenceType.CollateralRegisterInformation.ToByte(),
                                                                        CreditReferenceBureauDataReferenceType.GroupGuaranteeInformation.ToByte()) ? (Byte)SubmissionType.Monthly : (Byte)SubmissionType.Daily;

                    _creditReferenceBureauDataSubmissionRepository.Merge(dao, origItem, serviceHeader);

                    var status = await dbContextScope.SaveChangesAsync(serviceHeader);
                    return status >= 0;
                }
            }
            return false;
        }

        /// <summary>
        /// Schedule row by Id. This overload is the one used by the history Add to resolve the
        /// parent submission and its SubmissionType.
        /// </summary>
        public async Task<CreditReferenceBureauDataSubmissionDTO> FindCreditReferenceBureauDataSubmissionAsync(Guid creditReferenceBureauDataSubmissionId, ServiceHeader serviceHeader)
        {
            if (creditReferenceBureauDataSubmissionId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var dao = await _creditReferenceBureauDataSubmissionRepository.GetAsync(creditReferenceBureauDataSubmissionId, serviceHeader);
                return dao != null ? dao.ProjectedAs<CreditReferenceBureauDataSubmissionDTO>() : null;
            }
        }

        /// <summary>
        /// Schedule row by DataReference, taking the first match from AllMatchingAsync. The Add and
        /// Update methods call it for their duplicate check. The orderBy list is built but not
        /// passed, so "first" is whatever order the repository returns.
        /// </summary>
        public async Task<CreditReferenceBureauDataSubmissionDTO> FindCreditReferenceBureauDataSubmissionAsync(Byte dataRefence, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = CreditReferenceBureauDataSubmissionSpecifications.WithDataReference(dataRefence);

                var orderBy = new List<string> { "SequentialId" };
                var dao = await _creditReferenceBureauDataSubmissionRepository.AllMatchingAsync(specification, serviceHeader);

                return dao != null ? dao.FirstOrDefault().ProjectedAs<CreditReferenceBureauDataSubmissionDTO>() : null;
            }
        }

        /// <summary>
        /// Every schedule row that DueCreditReferenceBureauDataSubmissions selects, unpaged. It
        /// returns null only when the repository returns null. Otherwise the list may be empty,
        /// unlike the history list finders, which turn an empty result into null.
        /// </summary>
        public async Task<List<CreditReferenceBureauDataSubmissionDTO>> FindDueCreditReferenceBureauDataSubmissionsAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = CreditReferenceBureauDataSubmissionSpecifications.DueCreditReferenceBureauDataSubmissions();

                var orderBy = new List<string> { "SequentialId" };
                var pagedResult = await _creditReferenceBureauDataSubmissionRepository.AllMatchingAsync(specification, serviceHeader);

                return pagedResult != null ? pagedResult.ProjectedAsCollection<CreditReferenceBureauDataSubmissionDTO>() : null;
            }
        }

        /// <summary>
        /// Paged list of all schedule rows under DefaultSpec, ordered on SequentialId.
        /// </summary>
        public async Task<PageCollectionInfo<CreditReferenceBureauDataSubmissionDTO>> FindCreditReferenceBureauDataSubmissionsAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = CreditReferenceBureauDataSubmissionSpecifications.DefaultSpec();

                var orderBy = new List<string> { "SequentialId" };
                var pagedResult = await _creditReferenceBureauDataSubmissionRepository.AllMatchingPagedAsync(specification, pageIndex, pageSize, orderBy, false, serviceHeader);

                if (pagedResult != null)
                {
                    var collectionDTO = pagedResult.PageCollection.ProjectedAsCollection<CreditReferenceBureauDataSubmissionDTO>();
                    var countDTO = pagedResult.ItemsCount;

                    return new PageCollectionInfo<CreditReferenceBureauDataSubmissionDTO>
                    {
                        PageCollection = collectionDTO,
                        ItemsCount = countDTO,
                    };
                }
                return null;
            }
        }

        #endregion

        #region Credit Reference Bureau Data Submission History Management

        /// <summary>
        /// Records one submission run. It resolves the parent schedule to stamp a trace number,
        /// saves the history row and then passes its Id to the broker. A null DTO or an unknown
        /// parent submission returns null and nothing is saved.
        /// </summary>
        public async Task<CreditReferenceBureauDataSubmissionHistoryDTO> AddNewCreditReferenceBureauDataSubmissionHistoryAsync(CreditReferenceBureauDataSubmissionHistoryDTO creditReferenceBureauDataSubmissionHistoryDTO, ServiceHeader serviceHeader)
        {
            if (creditReferenceBureauDataSubmissionHistoryDTO == null)
                return null;

            // This lookup happens before the write scope opens. Its SubmissionType decides whether
            // the trace number uses the month or the day of the year.
            var submission = await FindCreditReferenceBureauDataSubmissionAsync(creditReferenceBureauDataSubmissionHistoryDTO.CreditReferenceBureauDataSubmissionId, serviceHeader);
            if (submission == null)
                return null;

            // Monthly submissions use the month number (1–12) and all others use the day of the
            // year (1–366). This makes the trace number repeat within a month or a day, which lets
            // FindCreditReferenceBureauDataSubmissionHistoriesAsync(String) return every history
            // of that period.
            var periodNumber = submission.SubmissionType.Equals((Byte)SubmissionType.Monthly) ? DateTime.Now.Month : DateTime.Now.DayOfYear;
            // The trace number is submission Id, year, type and period joined by hyphens, with the
            // type and period padded to four digits and the whole string upper-cased, which
            // upper-cases the Guid's hex letters. For example, a type byte of 1 on day 45 gives a
            // tail of "-0001-0045". Any trace number the caller supplied is overwritten.
            creditReferenceBureauDataSubmissionHistoryDTO.SystemTraceAuditNumber = $"{submission.Id}-{DateTime.Now.Year}-{submission.SubmissionType.ToString().PadLeft(4, '0')}-{periodNumber.ToString().PadLeft(4, '0')}".ToUpper();

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                // The factory takes every history field from the DTO, including the trace number
                // just stamped onto it. The callback fields are stored as the caller gives them.
                var dao = CreditReferenceBureauDataSubmissionHistoryFactory.CreateCreditReferenceBureauDataSubmissionHistory(creditReferenceBureauDataSubmissionHistoryDTO.CreditReferenceBureauDataSubmissionId,
                                                                                                                             creditReferenceBureauDataSubmissionHistoryDTO.Data,
                                                                                                                             creditReferenceBureauDataSubmissionHistoryDTO.IsThirdPartyNotified,
                                                                                                                             creditReferenceBureauDataSubmissionHistoryDTO.ThirdPartyResponse,
                                                                                                                             creditReferenceBureauDataSubmissionHistoryDTO.IsThirdPartySuccessful,
                                                                                                                             creditReferenceBureauDataSubmissionHistoryDTO.ThirdPartyHasError,
                                                                                                                             creditReferenceBureauDataSubmissionHistoryDTO.CBSHasQueried,
                                                                                                                             creditReferenceBureauDataSubmissionHistoryDTO.ThirdPartyAPICode,
                                                                                                                             creditReferenceBureauDataSubmissionHistoryDTO.ThirdPartyAPICodeDescription,
                                                                                                                             creditReferenceBureauDataSubmissionHistoryDTO.ThirdPartyTransactionId,
                                                                                                                             creditReferenceBureauDataSubmissionHistoryDTO.SystemTraceAuditNumber,
                                                                                                                             creditReferenceBureauDataSubmissionHistoryDTO.CallbackResponse,
                                                                                                                             creditReferenceBureauDataSubmissionHistoryDTO.CallbackStatus,
                                                                                                                             creditReferenceBureauDataSubmissionHistoryDTO.CallbackRecordCount,
                                                                                                                             creditReferenceBureauDataSubmissionHistoryDTO.CallbackRecordsPassed,
                                                                                                                             creditReferenceBureauDataSubmissionHistoryDTO.CallbackRecordsRejected);

                _creditReferenceBureauDataSubmissionHistoryRepository.Add(dao, serviceHeader);

                var status = await dbContextScope.SaveChangesAsync(serviceHeader);
                creditReferenceBureauDataSubmissionHistoryDTO = status >= 0 ? dao.ProjectedAs<CreditReferenceBureauDataSubmissionHistoryDTO>() : null;
            }

            // The broker hears of the history only after a non-null projection, and it gets the
            // saved row's Id, not the caller's DTO.
            if (creditReferenceBureauDataSubmissionHistoryDTO != null)
            {
                _brokerService.ProcessCreditReferenceBureauDataSubmissionHistory(DMLCommand.Update, MessageCategory.CreditReferenceBureauDataSubmissionHistory, serviceHeader, creditReferenceBureauDataSubmissionHistoryDTO.Id);
            }

            return creditReferenceBureauDataSubmissionHistoryDTO;
        }

        /// <summary>
        /// Updates a history row from the DTO. A null DTO or Guid.Empty returns false, and so does
        /// an unknown Id. The result is true when the save reports zero or more changes.
        /// </summary>
        public async Task<Boolean> UpdateCreditReferenceBureauDataSubmissionHistoryAsync(CreditReferenceBureauDataSubmissionHistoryDTO creditReferenceBureauDataSubmissionHistoryDTO, ServiceHeader serviceHeader)
        {
            if (creditReferenceBureauDataSubmissionHistoryDTO == null || creditReferenceBureauDataSubmissionHistoryDTO.Id == Guid.Empty)
                return false;

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                var dao = await _creditReferenceBureauDataSubmissionHistoryRepository.GetAsync(creditReferenceBureauDataSubmissionHistoryDTO.Id, serviceHeader);

                if (dao != null)
                {
                    var origItem = CreditReferenceBureauDataSubmissionHistoryFactory.CreateCreditReferenceBureauDataSubmissionHistory(creditReferenceBureauDataSubmissionHistoryDTO.CreditReferenceBureauDataSubmissionId,
                                                                                                                                      creditReferenceBureauDataSubmissionHistoryDTO.Data,
                                                                                                                                      creditReferenceBureauDataSubmissionHistoryDTO.IsThirdPartyNotified,
                                                                                                                                      creditReferenceBureauDataSubmissionHistoryDTO.ThirdPartyResponse,
                                                                                                                                      creditReferenceBureauDataSubmissionHistoryDTO.IsThirdPartySuccessful,
                                                                                                                                      creditReferenceBureauDataSubmissionHistoryDTO.ThirdPartyHasError,
                                                                                                                                      creditReferenceBureauDataSubmissionHistoryDTO.CBSHasQueried,
                                                                                                                                      creditReferenceBureauDataSubmissionHistoryDTO.ThirdPartyAPICode,
                                                                                                                                      creditReferenceBureauDataSubmissionHistoryDTO.ThirdPartyAPICodeDescription,
                                                                                                                                      creditReferenceBureauDataSubmissionHistoryDTO.ThirdPartyTransactionId,
                                                                                                                                      creditReferenceBureauDataSubmissionHistoryDTO.SystemTraceAuditNumber,
                                                                                                                                      creditReferenceBureauDataSubmissionHistoryDTO.CallbackResponse,
                                                                                                                                      creditReferenceBureauDataSubmissionHistoryDTO.CallbackStatus,
                                                                                                                                      creditReferenceBureauDataSubmissionHistoryDTO.CallbackRecordCount,
                                                                                                                                      creditReferenceBureauDataSubmissionHistoryDTO.CallbackRecordsPassed,
                                                                                                                                      creditReferenceBureauDataSubmissionHistoryDTO.CallbackRecordsRejected);
                    // The stored trace number overwrites the one built from the DTO. The number
                    // stamped at creation therefore survives every update, and the period grouping
                    // used by the trace-number finder stays intact.
                    origItem.SystemTraceAuditNumber = dao.SystemTraceAuditNumber;

                    _creditReferenceBureauDataSubmissionHistoryRepository.Merge(dao, origItem, serviceHeader);

                    var status = await dbContextScope.SaveChangesAsync(serviceHeader);
                    return status >= 0;
                }
            }
            return false;
        }

        /// <summary>
        /// History by the bureau's transaction id, returning the first match when several exist. An
        /// empty result gives null. Unlike the Guid overload, it does not load the JSON payload.
        /// </summary>
        public async Task<CreditReferenceBureauDataSubmissionHistoryDTO> FindCreditReferenceBureauDataSubmissionHistoryAsync(String thirdPartyTransactionId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = CreditReferenceBureauDataSubmissionHistorySpecifications.WithThirdPartyTransactionId(thirdPartyTransactionId);
                var dao = await _creditReferenceBureauDataSubmissionHistoryRepository.AllMatchingAsync(specification, serviceHeader);
                return dao != null && dao.Any() ? dao.FirstOrDefault().ProjectedAs<CreditReferenceBureauDataSubmissionHistoryDTO>() : null;
            }
        }

        /// <summary>
        /// The only finder that calls PopulateJSONData, so only this one returns the typed data
        /// lists. The call runs inside the read-only scope. A null DTO from an unknown Id reaches
        /// PopulateJSONData, which returns at once.
        /// </summary>
        public async Task<CreditReferenceBureauDataSubmissionHistoryDTO> FindCreditReferenceBureauDataSubmissionHistoryAsync(Guid creditReferenceBureauDataSubmissionHistoryId, ServiceHeader serviceHeader)
        {
            if (creditReferenceBureauDataSubmissionHistoryId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var dao = await _creditReferenceBureauDataSubmissionHistoryRepository.GetAsync(creditReferenceBureauDataSubmissionHistoryId, serviceHeader);
                var returnDTO = dao != null ? dao.ProjectedAs<CreditReferenceBureauDataSubmissionHistoryDTO>() : null;

                PopulateJSONData(returnDTO, serviceHeader);

                return returnDTO;
            }
        }

        /// <summary>
        /// All histories sharing a trace number, which means every run for one submission in the
        /// same month or day as stamped at creation. An empty result gives null rather than an
        /// empty list.
        /// </summary>
        public async Task<List<CreditReferenceBureauDataSubmissionHistoryDTO>> FindCreditReferenceBureauDataSubmissionHistoriesAsync(String systemTraceAuditNumber, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = CreditReferenceBureauDataSubmissionHistorySpecifications.WithSystemTraceAuditNumber(systemTraceAuditNumber);

                var orderBy = new List<string> { "SequentialId" };
                var pagedResult = await _creditReferenceBureauDataSubmissionHistoryRepository.AllMatchingAsync(specification, serviceHeader);

                return pagedResult != null && pagedResult.Any() ? pagedResult.ProjectedAsCollection<CreditReferenceBureauDataSubmissionHistoryDTO>() : null;
            }
        }

        /// <summary>
        /// All histories for one schedule row, unpaged. An empty result gives null, and the typed
        /// data lists are left unset.
        /// </summary>
        public async Task<List<CreditReferenceBureauDataSubmissionHistoryDTO>> FindCreditReferenceBureauDataSubmissionHistoriesAsync(Guid creditReferenceBureauDataSubmissionId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = CreditReferenceBureauDataSubmissionHistorySpecifications.WithCreditReferenceBureauDataSubmissionId(creditReferenceBureauDataSubmissionId);

                var orderBy = new List<string> { "SequentialId" };
                var pagedResult = await _creditReferenceBureauDataSubmissionHistoryRepository.AllMatchingAsync(specification, serviceHeader);

                return pagedResult != null && pagedResult.Any() ? pagedResult.ProjectedAsCollection<CreditReferenceBureauDataSubmissionHistoryDTO>() : null;
            }
        }

        /// <summary>
        /// Paged histories for one submission, filtered by date range and text, ordered on
        /// SequentialId with the false flag like the other list finders.
        /// </summary>
        public async Task<PageCollectionInfo<CreditReferenceBureauDataSubmissionHistoryDTO>> FindCreditReferenceBureauDataSubmissionHistoriesAsync(Guid creditReferenceBureauDataSubmissionId, DateTime startDate, DateTime endDate, String text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = CreditReferenceBureauDataSubmissionHistorySpecifications.FullText(creditReferenceBureauDataSubmissionId, startDate, endDate, text);

                var orderBy = new List<string> { "SequentialId" };
                var pagedResult = await _creditReferenceBureauDataSubmissionHistoryRepository.AllMatchingPagedAsync(specification, pageIndex, pageSize, orderBy, false, serviceHeader);

                if (pagedResult != null)
                {
                    var collectionDTO = pagedResult.PageCollection.ProjectedAsCollection<CreditReferenceBureauDataSubmissionHistoryDTO>();
                    var countDTO = pagedResult.ItemsCount;

                    return new PageCollectionInfo<CreditReferenceBureauDataSubmissionHistoryDTO>
                    {
                        PageCollection = collectionDTO,
                        ItemsCount = countDTO,
                    };
                }
                return null;
            }
        }

        /// <summary>
        /// Paged histories across all submissions, filtered only by date range and text.
        /// </summary>
        public async Task<PageCollectionInfo<CreditReferenceBureauDataSubmissionHistoryDTO>> FindCreditReferenceBureauDataSubmissionHistoriesAsync(DateTime startDate, DateTime endDate, String text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = CreditReferenceBureauDataSubmissionHistorySpecifications.FullText(startDate, endDate, text);

                var orderBy = new List<string> { "SequentialId" };
                var pagedResult = await _creditReferenceBureauDataSubmissionHistoryRepository.AllMatchingPagedAsync(specification, pageIndex, pageSize, orderBy, false, serviceHeader);

                if (pagedResult != null)
                {
                    var collectionDTO = pagedResult.PageCollection.ProjectedAsCollection<CreditReferenceBureauDataSubmissionHistoryDTO>();
                    var countDTO = pagedResult.ItemsCount;

                    return new PageCollectionInfo<CreditReferenceBureauDataSubmissionHistoryDTO>
                    {
                        PageCollection = collectionDTO,
                        ItemsCount = countDTO,
                    };
                }
                return null;
            }
        }

        /// <summary>
        /// Batch of histories not yet notified to the third party within daysCap, read through
        /// AllMatchingRandomAsync with pageSize and no page index.
        /// </summary>
        public async Task<PageCollectionInfo<CreditReferenceBureauDataSubmissionHistoryDTO>> FindThirdPartyNotifiableCreditReferenceBureauDataSubmissionHistoriesAsync(int pageSize, int daysCap, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = CreditReferenceBureauDataSubmissionHistorySpecifications.IsThirdPartyNotNotified(daysCap);

                var orderBy = new List<string> { "SequentialId" };
                var pagedResult = await _creditReferenceBureauDataSubmissionHistoryRepository.AllMatchingRandomAsync(specification, pageSize, orderBy, true, serviceHeader);

                if (pagedResult != null)
                {
                    var collectionDTO = pagedResult.PageCollection.ProjectedAsCollection<CreditReferenceBureauDataSubmissionHistoryDTO>();
                    var countDTO = pagedResult.ItemsCount;

                    return new PageCollectionInfo<CreditReferenceBureauDataSubmissionHistoryDTO>
                    {
                        PageCollection = collectionDTO,
                        ItemsCount = countDTO,
                    };
                }
                return null;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Fills the typed list on a history DTO that matches its DataReference, using the payload
        /// stored in the media service under the history's Id. The whole body sits in a try with an
        /// empty catch. Any failure leaves the DTO as projected, with the lists unset, and the
        /// caller gets no sign of it.
        /// </summary>
        private void PopulateJSONData(CreditReferenceBureauDataSubmissionHistoryDTO creditReferenceBureauDataSubmissionHistoryDTO, ServiceHeader serviceHeader)
        {
            try
            {
                if (creditReferenceBureauDataSubmissionHistoryDTO == null)
                    return;

                // The media is keyed by the history Id. A missing record, null content or
                // zero-length content leaves the DTO unchanged.
                var media = _mediaAppService.GetMedia(creditReferenceBureauDataSubmissionHistoryDTO.Id, serviceHeader);
                if (media != null && media.Content != null && media.Content.Length > 0)
                {
                    // Decoded as ASCII, so any byte above 127 becomes '?'. A payload with
                    // non-ASCII text reaches the parser altered.
                    var json = Encoding.ASCII.GetString(media.Content);
                    // Content that IsJsonString rejects is dropped silently before any parsing is
                    // attempted.
                    if (!json.IsJsonString())
                        return;

                    dynamic parsed = JsonConvert.DeserializeObject(json);
                    // Only the top-level "data" member is used. Interpolating the parsed token
                    // gives its JSON text, which is then parsed a second time into the typed list
                    // below.
                    String data = $"{parsed.data}";

                    // The byte DataReference is cast to the enum, and each case deserialises the
                    // same data text into the list for that reference type. The case must match
                    // the wrapper type; a mismatch throws inside the try and leaves the list
                    // unset.
                    switch ((CreditReferenceBureauDataReferenceType)creditReferenceBureauDataSubmissionHistoryDTO.CreditReferenceBureauDataSubmissionDataReference)
                    {
                        case CreditReferenceBureauDataReferenceType.IndividualConsumerEmployerAccountInformation:
                            creditReferenceBureauDataSubmissionHistoryDTO.IndividualConsumerEmployerAccountInformation = JsonConvert.DeserializeObject<List<CRBIndividualConsumerEmployerAccountWrapper>>(data);
                            break;
                        case CreditReferenceBureauDataReferenceType.NonIndividualConsumerAccountInformation:
                            creditReferenceBureauDataSubmissionHistoryDTO.NonIndividualConsumerAccountInformation = JsonConvert.DeserializeObject<List<CRBNonIndividualConsumerAccountWrapper>>(data);
                            break;
                        case CreditReferenceBureauDataReferenceType.GuarantorInformation:
                            creditReferenceBureauDataSubmissionHistoryDTO.GuarantorInformation = JsonConvert.DeserializeObject<List<CRBGuarantorInformationWrapper>>(data);
                            break;
                        case CreditReferenceBureauDataReferenceType.BouncedCheckInformation:
                            creditReferenceBureauDataSubmissionHistoryDTO.BouncedChequeInformation = JsonConvert.DeserializeObject<List<CRBBouncedChequeWrapper>>(data);
                            break;
                        case CreditReferenceBureauDataReferenceType.CreditApplicationInformation:
                            creditReferenceBureauDataSubmissionHistoryDTO.CreditApplicationInformation = JsonConvert.DeserializeObject<List<CRBCreditApplicationWrapper>>(data);
                            break;
                        case CreditReferenceBureauDataReferenceType.StakeholderInformation:
                            creditReferenceBureauDataSubmissionHistoryDTO.StakeholderInformation = JsonConvert.DeserializeObject<List<CRBStakeholderInformationWrapper>>(data);
                            break;
                        case CreditReferenceBureauDataReferenceType.FraudulentActivityInformation:
                            creditReferenceBureauDataSubmissionHistoryDTO.FraudulentActivityInformation = JsonConvert.DeserializeObject<List<CRBFraudulentActivityWrapper>>(data);
                            break;
                        case CreditReferenceBureauDataReferenceType.CollateralRegisterInformation:
                            creditReferenceBureauDataSubmissionHistoryDTO.CollateralRegisterInformation = JsonConvert.DeserializeObject<List<CRBCollateralRegisterWrapper>>(data);
                            break;
                        case CreditReferenceBureauDataReferenceType.GroupGuaranteeInformation:
                            creditReferenceBureauDataSubmissionHistoryDTO.GroupGuaranteeInformation = JsonConvert.DeserializeObject<List<CRBGroupGuaranteeWrapper>>(data);
                            break;
                        case CreditReferenceBureauDataReferenceType.DailyPaymentInformation:
                            creditReferenceBureauDataSubmissionHistoryDTO.DailyPaymentInformation = JsonConvert.DeserializeObject<List<CRBDailyPaymentInformationWrapper>>(data);
                            break;
                        case CreditReferenceBureauDataReferenceType.MobileFacilityInformation:
                            creditReferenceBureauDataSubmissionHistoryDTO.MobileFacilityInformation = JsonConvert.DeserializeObject<List<CRBMobileFacilityWrapper>>(data);
                            break;
                        case CreditReferenceBureauDataReferenceType.HistoricalCreditInformation:
                            creditReferenceBureauDataSubmissionHistoryDTO.HistoricalCreditInformation = JsonConvert.DeserializeObject<List<CRBHistoricalCreditInformationWrapper>>(data);
                            break;
                        case CreditReferenceBureauDataReferenceType.ContactUploadInformation:
                            creditReferenceBureauDataSubmissionHistoryDTO.ContactUploadInformation = JsonConvert.DeserializeObject<List<CRBContactUploadWrapper>>(data);
                            break;
                        case CreditReferenceBureauDataReferenceType.DelinkIdInformation:
                            creditReferenceBureauDataSubmissionHistoryDTO.DelinkIdInformation = JsonConvert.DeserializeObject<List<CRBDelinkIdWrapper>>(data);
                            break;
                        case CreditReferenceBureauDataReferenceType.LinkDelinkInformation:
                            creditReferenceBureauDataSubmissionHistoryDTO.LinkDelinkInformation = JsonConvert.DeserializeObject<List<CRBLinkDelinkWrapper>>(data);
                            break;
                        case CreditReferenceBureauDataReferenceType.AccountsMergerInformation:
                            creditReferenceBureauDataSubmissionHistoryDTO.AccountsMergerInformation = JsonConvert.DeserializeObject<List<CRBAccountsMergerWrapper>>(data);
                            break;
                        case CreditReferenceBureauDataReferenceType.DeletionInformation:
                            creditReferenceBureauDataSubmissionHistoryDTO.DeletionInformation = JsonConvert.DeserializeObject<List<CRBDeletionWrapper>>(data);
                            break;
                        // Any reference not listed above leaves every typed list unset without
                        // raising an error.
                        default:
                            break;
                    }
                }
            }
            catch
            {
            }
        }

        #endregion

        #endregion
    }
}
