/*
 * Manages alternate channel activation requests from creation to a working channel. Requests are
 * created as Pending, one at a time, in bulk during customer enrollment, or from a CSV import
 * keyed by payroll number. Three KYC payloads are attached to each request: the activation
 * payload, a population register response and a matched mobile-to-bank payment. Each payload is
 * scored by a Levenshtein comparison, and the request is then approved or rejected, automatically
 * against a membership-class threshold or by hand. Approved requests are finalized into an
 * AlternateChannel bound to a savings account, and any linked payment is posted as a journal.
 * Every unit of work opens its own scope from _dbContextScopeFactory, and the follow-up steps
 * often run in Task.Run with faults sent to _logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.RegistryModule.Services;
using Domain.MainBoundedContext.AccountsModule.Aggregates.AlternateChannelActivationRequestAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.AlternateChannelAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.MobileToBankRequestAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.AdhocPopulationRegisterQueryAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Logging;
using Infrastructure.Crosscutting.Framework.Utils;
using Kent.Boogaart.KBCsv;
using Valrezo.EntityFramework.Interfaces;
using System.IO;
using System.Threading.Tasks;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.AdministrationModule.Services;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.Services;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Application.MainBoundedContext.AccountsModule.Extensions;

namespace Application.MainBoundedContext.AlternateChannelsModule.Services
{
    /// <summary>
    /// AlternateChannelActivationRequestAppService
    /// </summary>
    public class AlternateChannelActivationRequestAppService : IAlternateChannelActivationRequestAppService
    {
        /// <summary>
        /// Source of every database scope here: Create() gives a writable scope whose SaveChanges
        /// commits, and CreateReadOnly() is used for queries. No scope is shared between methods;
        /// each method, and each background task, opens its own.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        /// <summary>
        /// Holds the live requests. A manual rejection removes the row from here and writes a copy
        /// to the history repository in the same scope, so rejected requests no longer block new
        /// ones in the duplicate check.
        /// </summary>
        private readonly IRepository<AlternateChannelActivationRequest> _alternateChannelActivationRequestRepository;
        /// <summary>
        /// Receives rows only from RejectAlternateChannelActivationRequest and is read only by
        /// FindAlternateChannelActivationRequestHistories.
        /// </summary>
        private readonly IRepository<AlternateChannelActivationRequestHistory> _alternateChannelActivationRequestHistoryRepository;
        /// <summary>
        /// Written only by AddNewAdhocPopulationRegisterQuery, which stores a Scheduled query
        /// linked back to an activation request by its Id.
        /// </summary>
        private readonly IRepository<AdhocPopulationRegisterQuery> _adhocPopulationRegisterQueryRepository;
        /// <summary>
        /// Read to test whether a card number is already taken for a channel type, and written when
        /// finalization creates a new channel.
        /// </summary>
        private readonly IRepository<AlternateChannel> _alternateChannelRepository;
        /// <summary>
        /// Read to load the payment being posted, and updated to Posted once its journal has been
        /// bulk-saved.
        /// </summary>
        private readonly IRepository<MobileToBankRequest> _mobileToBankRequestRepository;
        /// <summary>
        /// Supplies the per-membership-class channel settings used throughout: the bill reference
        /// suffix, the bypass flags, the principal savings product and its chart of account, the
        /// validity period, the daily limit and AutoLock.
        /// </summary>
        private readonly IMembershipClassAppService _membershipClassAppService;
        /// <summary>
        /// Finds or creates the customer savings accounts that channels and journals attach to, and
        /// creates the mandatory accounts during enrollment.
        /// </summary>
        private readonly ICustomerAccountAppService _customerAccountAppService;
        private readonly ICustomerAccountSignatoryAppService _customerAccountSignatoryAppService;
        /// <summary>
        /// Turns a debit type into tariffs during enrollment; each tariff becomes one journal.
        /// </summary>
        private readonly ICommissionAppService _commissionAppService;
        /// <summary>
        /// Journals are built only when FindCachedCurrentPostingPeriod returns a period; when it
        /// returns null, posting is skipped without error.
        /// </summary>
        private readonly IPostingPeriodAppService _postingPeriodAppService;
        /// <summary>
        /// Journals are built with PerformDoubleEntry, which takes the credit account before the
        /// debit account, and are persisted together with BulkSave, whose callback reports a
        /// RowCount.
        /// </summary>
        private readonly IJournalEntryPostingService _journalEntryPostingService;
        /// <summary>
        /// Used only by the CSV import, to resolve payroll numbers to customers.
        /// </summary>
        private readonly ISqlCommandAppService _sqlCommandAppService;
        /// <summary>
        /// Receives hand-offs for follow-up processing: account alerts, adhoc population register
        /// queries, and bank-to-mobile requests whose IPN is pending.
        /// </summary>
        private readonly IBrokerService _brokerService;
        /// <summary>
        /// Provides FileUploadDirectory, the folder the import file name is resolved against.
        /// </summary>
        private readonly IServiceBrokerConfigOptions _serviceBrokerConfigOptions;
        /// <summary>
        /// Receives the full exception text of any background task that faults, since those tasks
        /// are never awaited.
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// AlternateChannelActivationRequestAppService
        /// </summary>
        /// <param name="dbContextScopeFactory"></param>
        /// <param name="alternateChannelActivationRequestRepository"></param>
        /// <param name="alternateChannelActivationRequestHistoryRepository"></param>
        /// <param name="adhocPopulationRegisterQueryRepository"></param>
        /// <param name="alternateChannelRepository"></param>
        /// <param name="mobileToBankRequestRepository"></param>
        /// <param name="membershipClassAppService"></param>
        /// <param name="customerAccountAppService"></param>
        /// <param name="customerAccountSignatoryAppService"></param>
        /// <param name="commissionAppService"></param>
        /// <param name="postingPeriodAppService"></param>
        /// <param name="journalEntryPostingService"></param>
        /// <param name="sqlCommandAppService"></param>
        /// <param name="brokerService"></param>
        /// <param name="serviceBrokerConfigOptions"></param>
        /// <param name="logger"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public AlternateChannelActivationRequestAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<AlternateChannelActivationRequest> alternateChannelActivationRequestRepository,
            IRepository<AlternateChannelActivationRequestHistory> alternateChannelActivationRequestHistoryRepository,
            IRepository<AdhocPopulationRegisterQuery> adhocPopulationRegisterQueryRepository,
            IRepository<AlternateChannel> alternateChannelRepository,
            IRepository<MobileToBankRequest> mobileToBankRequestRepository,
            IMembershipClassAppService membershipClassAppService,
            ICustomerAccountAppService customerAccountAppService,
            ICustomerAccountSignatoryAppService customerAccountSignatoryAppService,
            ICommissionAppService commissionAppService,
            IPostingPeriodAppService postingPeriodAppService,
            IJournalEntryPostingService journalEntryPostingService,
            ISqlCommandAppService sqlCommandAppService,
            IBrokerService brokerService,
            IServiceBrokerConfigOptions serviceBrokerConfigOptions,
            ILogger logger)
        {
            // Every dependency is checked before any field is assigned, so a construction that
            // throws leaves no partly wired service; the exception names the missing parameter.
            if (dbContextScopeFactory == null) throw new ArgumentNullException("dbContextScopeFactory");
            if (alternateChannelActivationRequestRepository == null)
                throw new ArgumentNullException("alternateChannelActivationRequestRepository");
            if (alternateChannelActivationRequestHistoryRepository == null)
                throw new ArgumentNullException("alternateChannelActivationRequestHistoryRepository");
            if (adhocPopulationRegisterQueryRepository == null)
                throw new ArgumentNullException("adhocPopulationRegisterQueryRepository");
            if (alternateChannelRepository == null) throw new ArgumentNullException("alternateChannelRepository");
            if (mobileToBankRequestRepository == null)
                throw new ArgumentNullException("mobileToBankRequestRepository");
            if (membershipClassAppService == null) throw new ArgumentNullException("membershipClassAppService");
            if (customerAccountAppService == null) throw new ArgumentNullException("customerAccountAppService");
            if (customerAccountSignatoryAppService == null) throw new ArgumentNullException("customerAccountSignatoryAppService");
            if (commissionAppService == null) throw new ArgumentNullException("commissionAppService");
            if (postingPeriodAppService == null) throw new ArgumentNullException("postingPeriodAppService");
            if (journalEntryPostingService == null) throw new ArgumentNullException("journalEntryPostingService");
            if (sqlCommandAppService == null) throw new ArgumentNullException("sqlCommandAppService");
            if (brokerService == null) throw new ArgumentNullException("brokerService");
            if (serviceBrokerConfigOptions == null) throw new ArgumentNullException("serviceBrokerConfigOptions");
            if (logger == null) throw new ArgumentNullException("logger");
            // The assignments only store the injected references; the constructor does no I/O.
            _dbContextScopeFactory = dbContextScopeFactory;
            _alternateChannelActivationRequestRepository = alternateChannelActivationRequestRepository;
            _alternateChannelActivationRequestHistoryRepository = alternateChannelActivationRequestHistoryRepository;
            _adhocPopulationRegisterQueryRepository = adhocPopulationRegisterQueryRepository;
            _alternateChannelRepository = alternateChannelRepository;
            _mobileToBankRequestRepository = mobileToBankRequestRepository;
            _membershipClassAppService = membershipClassAppService;
            _customerAccountAppService = customerAccountAppService;
            _customerAccountSignatoryAppService = customerAccountSignatoryAppService;
            _commissionAppService = commissionAppService;
            _postingPeriodAppService = postingPeriodAppService;
            _journalEntryPostingService = journalEntryPostingService;
            _sqlCommandAppService = sqlCommandAppService;
            _brokerService = brokerService;
            _serviceBrokerConfigOptions = serviceBrokerConfigOptions;
            _logger = logger;
        }

        /// <summary>
        /// AddNewAlternateChannelActivationRequest
        /// </summary>
        /// <param name="alternateChannelActivationRequestDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public AlternateChannelActivationRequestDTO AddNewAlternateChannelActivationRequest(
            AlternateChannelActivationRequestDTO alternateChannelActivationRequestDTO, ServiceHeader serviceHeader)
        {
            // A null DTO returns null, the same result as a blocked duplicate, so callers cannot
            // tell the two apart.
            if (alternateChannelActivationRequestDTO == null)
            {
                return null;
            }
            // The bill reference is derived only when the customer has a membership class and that
            // class configures this channel type. It is the identification number followed by the
            // class's principal savings product bill reference number: "12345678" plus "01" gives
            // "1234567801". Otherwise the caller's BillReference is kept unchanged.
            if (alternateChannelActivationRequestDTO.CustomerMembershipClassId != null)
            {
                var membershipClassAlternateChannelDTO = _membershipClassAppService.FindMembershipClassAlternateChannel((Guid)alternateChannelActivationRequestDTO.CustomerMembershipClassId, alternateChannelActivationRequestDTO.AlternateChannelType, serviceHeader);
                if (membershipClassAlternateChannelDTO != null)
                {
                    alternateChannelActivationRequestDTO.BillReference = alternateChannelActivationRequestDTO.CustomerIdentificationNumber + membershipClassAlternateChannelDTO.MembershipClassPrincipalSavingsProductBillReferenceNumber;
                }
            }
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var toAdd = true;
                #region Check for duplication
                // Duplicate rule: an existing request for the same customer and channel type
                // blocks creation unless its status is ApprovedAuto or ApprovedManual. For
                // example, one ApprovedAuto request plus one Pending request blocks, while two
                // ApprovedAuto requests do not. Pending, Validating, RejectedAuto and Exception
                // rows all block.
                ISpecification<AlternateChannelActivationRequest> specification = AlternateChannelActivationRequestSpecifications.AlternateChannelActivationRequestWithCustomerIdAndAlternateChannelType(alternateChannelActivationRequestDTO.CustomerId, alternateChannelActivationRequestDTO.AlternateChannelType);
                var matchedCollection = _alternateChannelActivationRequestRepository.AllMatching(specification, serviceHeader);
                if (matchedCollection != null)
                {
                    if (matchedCollection.Any(x => !(x.Status == (byte)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestStatusType.ApprovedAuto || x.Status == (byte)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestStatusType.ApprovedManual)))
                    {
                        //prevent creation since we have a pending request
                        toAdd = false;
                    }
                }
                #endregion
                if (toAdd)
                {
                    // The three payloads are built from whatever the DTO carries.
                    // SyncAlternateChannelActivationRequestPayload,
                    // SyncAdhocPopulationRegisterQueryResponse and SyncMobileToBankRequest later
                    // replace each one with scored data.
                    var activationRequestPayload = new ActivationRequestPayload(alternateChannelActivationRequestDTO.ActivationRequestPayloadOrigin, alternateChannelActivationRequestDTO.ActivationRequestPayloadOriginIdentifier, alternateChannelActivationRequestDTO.ActivationRequestPayloadTransactionCode, alternateChannelActivationRequestDTO.ActivationRequestPayloadIdentityNumber, alternateChannelActivationRequestDTO.ActivationRequestPayloadFirstName, alternateChannelActivationRequestDTO.ActivationRequestPayloadMiddleName, alternateChannelActivationRequestDTO.ActivationRequestPayloadLastName, alternateChannelActivationRequestDTO.ActivationRequestPayloadYearOfBirth, alternateChannelActivationRequestDTO.ActivationRequestPayloadLevenshteinScoreInputValue, alternateChannelActivationRequestDTO.ActivationRequestPayloadLevenshteinScoreTestValue, alternateChannelActivationRequestDTO.ActivationRequestPayloadLevenshteinScorePercentage);
                    var populationRegisterPayload = new PopulationRegisterPayload(alternateChannelActivationRequestDTO.PopulationRegisterPayloadStatus, alternateChannelActivationRequestDTO.PopulationRegisterPayloadIDNumber, alternateChannelActivationRequestDTO.PopulationRegisterPayloadSerialNumber, alternateChannelActivationRequestDTO.PopulationRegisterPayloadGender, alternateChannelActivationRequestDTO.PopulationRegisterPayloadFirstName, alternateChannelActivationRequestDTO.PopulationRegisterPayloadOtherName, alternateChannelActivationRequestDTO.PopulationRegisterPayloadSurname, alternateChannelActivationRequestDTO.PopulationRegisterPayloadDateOfBirth, alternateChannelActivationRequestDTO.PopulationRegisterPayloadDateOfDeath, alternateChannelActivationRequestDTO.PopulationRegisterPayloadDateOfIssue, alternateChannelActivationRequestDTO.PopulationRegisterPayloadDateOfExpiry, alternateChannelActivationRequestDTO.PopulationRegisterPayloadLevenshteinScoreInputValue, alternateChannelActivationRequestDTO.PopulationRegisterPayloadLevenshteinScoreTestValue, alternateChannelActivationRequestDTO.PopulationRegisterPayloadLevenshteinScorePercentage);
                    var mSingleToMultipleRequestPayload = new ConsumerToBusinessPayload(alternateChannelActivationRequestDTO.ConsumerToBusinessPayloadStatus, alternateChannelActivationRequestDTO.ConsumerToBusinessPayloadMSISDN, alternateChannelActivationRequestDTO.ConsumerToBusinessPayloadBusinessShortCode, alternateChannelActivationRequestDTO.ConsumerToBusinessPayloadTransID, alternateChannelActivationRequestDTO.ConsumerToBusinessPayloadTransAmount, alternateChannelActivationRequestDTO.ConsumerToBusinessPayloadTransTime, alternateChannelActivationRequestDTO.ConsumerToBusinessPayloadBillRefNumber, alternateChannelActivationRequestDTO.ConsumerToBusinessPayloadKYCInfo, alternateChannelActivationRequestDTO.ConsumerToBusinessPayloadOriginIdentifier, alternateChannelActivationRequestDTO.ConsumerToBusinessPayloadLevenshteinScoreInputValue, alternateChannelActivationRequestDTO.ConsumerToBusinessPayloadLevenshteinScoreTestValue, alternateChannelActivationRequestDTO.ConsumerToBusinessPayloadLevenshteinScorePercentage);
                    var alternateChannelActivationRequest = AlternateChannelActivationRequestFactory.CreateAlternateChannelActivationRequest(alternateChannelActivationRequestDTO.CustomerId, alternateChannelActivationRequestDTO.BypassIprsKYCValidation, alternateChannelActivationRequestDTO.BypassMpesaKYCValidation, alternateChannelActivationRequestDTO.AlternateChannelType, alternateChannelActivationRequestDTO.BillReference, activationRequestPayload, populationRegisterPayload, mSingleToMultipleRequestPayload);
                    // Pending is the state SyncAlternateChannelActivationRequestPayload and
                    // ResubmitAlternateChannelActivationRequest require. IPNEnabled set to true
                    // lets ResetAlternateChannelActivationRequestIPNStatus and the bank-to-mobile
                    // dispatch act on the request.
                    alternateChannelActivationRequest.Status = (byte)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestStatusType.Pending;
                    alternateChannelActivationRequest.IPNEnabled = true;
                    _alternateChannelActivationRequestRepository.Add(alternateChannelActivationRequest, serviceHeader);
                    dbContextScope.SaveChanges(serviceHeader);
                    // The projection is taken after SaveChanges, so it reflects the entity as
                    // committed.
                    return alternateChannelActivationRequest.ProjectedAs<AlternateChannelActivationRequestDTO>();
                }
                return null;
            }
        }

        /// <summary>
        /// FindAlternateChannelActivationRequest
        /// </summary>
        /// <param name="alternateChannelActivationRequestId"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public AlternateChannelActivationRequestDTO FindAlternateChannelActivationRequest(Guid alternateChannelActivationRequestId, ServiceHeader serviceHeader)
        {
            // An empty Id returns null without opening a scope.
            if (alternateChannelActivationRequestId == Guid.Empty)
            {
                return null;
            }
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var matched = _alternateChannelActivationRequestRepository.Get(alternateChannelActivationRequestId, serviceHeader);
                if (matched != null)
                {
                    var proj = matched.ProjectedAs<AlternateChannelActivationRequestDTO>();
                    // ComputeOverallScore fills the OverallScore that
                    // VerifyAlternateChannelActivationRequestAutomatically compares against the
                    // membership class threshold. Automatic verification therefore depends on
                    // loading the request through this method and not through the repository
                    // directly.
                    proj.ComputeOverallScore();
                    return proj;
                }
                return null;
            }
        }

        /// <summary>
        /// FindAlternateChannelActivationRequestsBetweenDates
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="text"></param>
        /// <param name="customerFilter"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public PageCollectionInfo<AlternateChannelActivationRequestDTO> FindAlternateChannelActivationRequests(DateTime startDate, DateTime endDate, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The date range, the text and customerFilter are all interpreted by the
                // specification; this method only pages and projects its result.
                ISpecification<AlternateChannelActivationRequest> specification = AlternateChannelActivationRequestSpecifications.AlternateChannelActivationRequestFullText(startDate, endDate, text, customerFilter);
                var sort = new List<string> { "SequentialId" };
                // Rows are ordered by SequentialId. A null page collection from the repository
                // becomes a null result, not an empty page.
                var pageCollection = _alternateChannelActivationRequestRepository.AllMatchingPaged(specification, pageIndex, pageSize, sort, true, serviceHeader);
                if (pageCollection != null)
                {
                    var proj = pageCollection.PageCollection.ProjectedAsCollection<AlternateChannelActivationRequestDTO>();
                    var cnt = pageCollection.ItemsCount;
                    var res = new PageCollectionInfo<AlternateChannelActivationRequestDTO>
                    {
                        PageCollection = proj,
                        ItemsCount = cnt
                    };
                    // The overall score is computed for the whole page, so every returned DTO
                    // carries one.
                    res.ComputeOverallScore();
                    return res;
                }
                return null;
            }
        }

        /// <summary>
        /// FindAlternateChannelActivationRequestHistoriesBetweenDates
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="text"></param>
        /// <param name="customerFilter"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public PageCollectionInfo<AlternateChannelActivationRequestHistoryDTO> FindAlternateChannelActivationRequestHistories(DateTime startDate, DateTime endDate, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Same shape as FindAlternateChannelActivationRequests, but reads the history rows
                // that manual rejection produced.
                ISpecification<AlternateChannelActivationRequestHistory> specification = AlternateChannelActivationRequestHistorySpecifications.AlternateChannelActivationRequestFullText(startDate, endDate, text, customerFilter);
                var sort = new List<string> { "SequentialId" };
                var pageCollection = _alternateChannelActivationRequestHistoryRepository.AllMatchingPaged(specification, pageIndex, pageSize, sort, true, serviceHeader);
                if (pageCollection != null)
                {
                    var proj = pageCollection.PageCollection.ProjectedAsCollection<AlternateChannelActivationRequestHistoryDTO>();
                    var cnt = pageCollection.ItemsCount;
                    var res = new PageCollectionInfo<AlternateChannelActivationRequestHistoryDTO>
                    {
                        PageCollection = proj,
                        ItemsCount = cnt
                    };
                    res.ComputeOverallScore();
                    return res;
                }
                return null;
            }
        }

        /// <summary>
        /// FindThirdPartyNotifiableAlternateChannelActivationRequests
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="daysCap"></param>
        /// <param name="alternateChannelType"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public PageCollectionInfo<AlternateChannelActivationRequestDTO> FindThirdPartyNotifiableAlternateChannelActivationRequests(int pageSize, int daysCap, int alternateChannelType, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The specification selects requests for third-party notification within daysCap
                // for one channel type.
                ISpecification<AlternateChannelActivationRequest> specification = AlternateChannelActivationRequestSpecifications.ThirdPartyNotifiableAlternateChannelActivationRequests(daysCap, alternateChannelType);
                var sort = new List<string> { "SequentialId" };
                // AllMatchingRandom receives pageSize but no page index, so which rows come back
                // is decided by that repository method, not by a caller-chosen page.
                var pageCollection = _alternateChannelActivationRequestRepository.AllMatchingRandom(specification, pageSize, sort, true, serviceHeader);
                if (pageCollection != null)
                {
                    var proj = pageCollection.PageCollection.ProjectedAsCollection<AlternateChannelActivationRequestDTO>();
                    var cnt = pageCollection.ItemsCount;
                    var res = new PageCollectionInfo<AlternateChannelActivationRequestDTO>
                    {
                        PageCollection = proj,
                        ItemsCount = cnt
                    };
                    res.ComputeOverallScore();
                    return res;
                }
                return null;
            }
        }

        /// <summary>
        /// FindInstantPaymentNotificationAlternateChannelActivationRequests
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="daysCap"></param>
        /// <param name="activationRequestOrigin"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public PageCollectionInfo<AlternateChannelActivationRequestDTO> FindInstantPaymentNotificationAlternateChannelActivationRequests(int pageSize, int daysCap, int activationRequestOrigin, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Same retrieval as the third-party query, but filtered by activation request
                // origin for IPN processing.
                ISpecification<AlternateChannelActivationRequest> specification = AlternateChannelActivationRequestSpecifications.InstantPaymentNotificationAlternateChannelActivationRequests(daysCap, activationRequestOrigin);
                var sort = new List<string> { "SequentialId" };
                var pageCollection = _alternateChannelActivationRequestRepository.AllMatchingRandom(specification, pageSize, sort, true, serviceHeader);
                if (pageCollection != null)
                {
                    var proj = pageCollection.PageCollection.ProjectedAsCollection<AlternateChannelActivationRequestDTO>();
                    var cnt = pageCollection.ItemsCount;
                    var res = new PageCollectionInfo<AlternateChannelActivationRequestDTO>
                    {
                        PageCollection = proj,
                        ItemsCount = cnt
                    };
                    res.ComputeOverallScore();
                    return res;
                }
                return null;
            }
        }

        /// <summary>
        /// FindAlternateChannelActivationRequestByConsumerToBusinessPayloadTransID
        /// </summary>
        /// <param name="transID"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public List<AlternateChannelActivationRequestDTO> FindAlternateChannelActivationRequestsByConsumerToBusinessPayloadTransID(string transID, ServiceHeader serviceHeader)
        {
            // A blank transaction id and no matches both return null; an empty list is never
            // returned.
            if (string.IsNullOrWhiteSpace(transID))
            {
                return null;
            }
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<AlternateChannelActivationRequest> specification = AlternateChannelActivationRequestSpecifications.AlternateChannelActivationRequestWithConsumerToBusinessPayloadTransID(transID);
                var matchedCollection = _alternateChannelActivationRequestRepository.AllMatching(specification, serviceHeader);
                if (matchedCollection != null && matchedCollection.Any())
                {
                    // Several requests can share a TransID.
                    // PostAlternateChannelActivationMobileToBankRequest proceeds only when exactly
                    // one is found.
                    return matchedCollection.ProjectedAsCollection<AlternateChannelActivationRequestDTO>();
                }
                return null;
            }
        }

        /// <summary>
        /// UpdateAlternateChannelActivationRequestThirdPartyNotification
        /// </summary>
        /// <param name="alternateChannelActivationRequestDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public bool UpdateAlternateChannelActivationRequestThirdPartyNotification(AlternateChannelActivationRequestDTO alternateChannelActivationRequestDTO, ServiceHeader serviceHeader)
        {
            var result = false;
            // A null DTO or an empty Id returns false without touching the database.
            if (alternateChannelActivationRequestDTO == null || alternateChannelActivationRequestDTO.Id == Guid.Empty)
            {
                return result;
            }
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                //fetch and update
                var matched = _alternateChannelActivationRequestRepository.Get(alternateChannelActivationRequestDTO.Id, serviceHeader);
                if (matched != null)
                {
                    // The update is write-once. After IsThirdPartyNotified becomes true, later
                    // calls keep the first response and return false, until
                    // ResubmitAlternateChannelActivationRequest clears the flag on a Pending
                    // request.
                    if (!matched.IsThirdPartyNotified)
                    {
                        matched.IsThirdPartyNotified = alternateChannelActivationRequestDTO.IsThirdPartyNotified;
                        matched.ThirdPartyNotificationResponse = alternateChannelActivationRequestDTO.ThirdPartyNotificationResponse;
                        matched.ThirdPartyNotificationOutgoingCipherTextPayload = alternateChannelActivationRequestDTO.ThirdPartyNotificationOutgoingCipherTextPayload;
                        matched.ThirdPartyNotificationOutgoingPlainTextPayload = alternateChannelActivationRequestDTO.ThirdPartyNotificationOutgoingPlainTextPayload;
                        // The ">= 0" test returns true whenever SaveChanges completes without
                        // throwing, even when nothing changed.
                        result = (dbContextScope.SaveChanges(serviceHeader) >= 0);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// UpdateAlternateChannelActivationRequestIPNStatus
        /// </summary>
        /// <param name="alternateChannelActivationRequestDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public bool UpdateAlternateChannelActivationRequestIPNStatus(AlternateChannelActivationRequestDTO alternateChannelActivationRequestDTO, ServiceHeader serviceHeader)
        {
            var result = false;
            if (alternateChannelActivationRequestDTO == null || alternateChannelActivationRequestDTO.Id == Guid.Empty)
            {
                return result;
            }
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                //fetch and update
                var matched = _alternateChannelActivationRequestRepository.Get(alternateChannelActivationRequestDTO.Id, serviceHeader);
                if (matched != null)
                {
                    // The IPN fields are overwritten unconditionally, whatever the current status
                    // or IPNStatus. The cast assumes the DTO's IPNStatus fits in a byte.
                    matched.IPNStatus = (byte)alternateChannelActivationRequestDTO.IPNStatus;
                    matched.IPNResponse = alternateChannelActivationRequestDTO.IPNResponse;
                    matched.OutgoingPlainTextPayload = alternateChannelActivationRequestDTO.OutgoingPlainTextPayload;
                    matched.OutgoingCipherTextPayload = alternateChannelActivationRequestDTO.OutgoingCipherTextPayload;
                }
                // SaveChanges runs whether or not a row matched, so with ">= 0" an unknown Id
                // still yields true.
                result = (dbContextScope.SaveChanges(serviceHeader) >= 0);
            }
            return result;
        }

        /// <summary>
        /// SyncAlternateChannelActivationRequestPayload
        /// Once an alternate channel activation request is created, the system will auto-verify
        /// the request using the available payload from KYC sources prior to create an adhoc benificiary information
        /// </summary>
        /// <param name="alternateChannelActivationRequestDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>        
        public bool SyncAlternateChannelActivationRequestPayload(AlternateChannelActivationRequestDTO alternateChannelActivationRequestDTO, ServiceHeader serviceHeader)
        {
            var result = false;
            if (alternateChannelActivationRequestDTO == null || alternateChannelActivationRequestDTO.Id == Guid.Empty)
                return result;
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                //fetch 
                var matched = _alternateChannelActivationRequestRepository.Get(alternateChannelActivationRequestDTO.Id, serviceHeader);
                // Only Pending requests proceed, and the move to Validating below means a repeated
                // call for the same request finds it non-Pending and returns false. The background
                // work after the save is therefore started at most once per request.
                if (matched != null && matched.Status == (byte)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestStatusType.Pending)
                {
                    // The input string joins the payload's first, middle and last names, the
                    // identity number and the year of birth with single spaces, then upper-cases
                    // them. A null part concatenates as empty, so a missing middle name gives
                    // "JOHN  DOE 12345678 1980" with a double space.
                    var levenshteinScoreInputValue =
                        alternateChannelActivationRequestDTO.ActivationRequestPayloadFirstName + " " +
                        alternateChannelActivationRequestDTO.ActivationRequestPayloadMiddleName + " " +
                        alternateChannelActivationRequestDTO.ActivationRequestPayloadLastName + " " +
                        alternateChannelActivationRequestDTO.ActivationRequestPayloadIdentityNumber + " " +
                        alternateChannelActivationRequestDTO.ActivationRequestPayloadYearOfBirth;
                    levenshteinScoreInputValue = levenshteinScoreInputValue.ToUpperInvariant();
                    // The test string comes from the customer record and has no middle name. "JOHN
                    // K DOE 12345678 1980" is therefore compared with "JOHN DOE 12345678 1980",
                    // and the extra "K " lowers the score even when every other field agrees.
                    var levenshteinScoreTestValue =
                        alternateChannelActivationRequestDTO.CustomerIndividualFirstName + " " +
                        alternateChannelActivationRequestDTO.CustomerIndividualLastName + " " +
                        alternateChannelActivationRequestDTO.CustomerIdentificationNumber + " " +
                        (alternateChannelActivationRequestDTO.CustomerYearOfBirth);
                    levenshteinScoreTestValue = levenshteinScoreTestValue.ToUpperInvariant();
                    // Both strings and the resulting score are stored in the new payload, so the
                    // exact comparison behind the score stays with the request.
                    var levenshteinScorePercentage = UberUtil.ComputeLevenshteinScore(levenshteinScoreInputValue, levenshteinScoreTestValue);
                    // The whole value object is replaced. Origin, origin identifier and
                    // transaction code come from the caller's DTO, not from the stored payload.
                    matched.ActivationRequestPayload = new ActivationRequestPayload(
                        alternateChannelActivationRequestDTO.ActivationRequestPayloadOrigin,
                        alternateChannelActivationRequestDTO.ActivationRequestPayloadOriginIdentifier,
                        alternateChannelActivationRequestDTO.ActivationRequestPayloadTransactionCode,
                        alternateChannelActivationRequestDTO.ActivationRequestPayloadIdentityNumber,
                        alternateChannelActivationRequestDTO.ActivationRequestPayloadFirstName,
                        alternateChannelActivationRequestDTO.ActivationRequestPayloadMiddleName,
                        alternateChannelActivationRequestDTO.ActivationRequestPayloadLastName,
                        alternateChannelActivationRequestDTO.ActivationRequestPayloadYearOfBirth,
                        levenshteinScoreInputValue,
                        levenshteinScoreTestValue,
                        levenshteinScorePercentage
                        );
                    // Validating marks the request as awaiting verification;
                    // VerifyAlternateChannelActivationRequestManually accepts it from this state.
                    matched.Status = (byte)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestStatusType.Validating;
                    result = (dbContextScope.SaveChanges(serviceHeader) >= 0);
                }
            }
            // The background work starts only after the commit, so it sees the Validating row. The
            // method returns before that work finishes, and the returned value reflects only the
            // save.
            if (result)
            {
                Task.Run(() =>
                {
                    // Only BankToMobile and MobileToBank origins trigger KYC collection and
                    // automatic verification here. Requests of other origins stay Validating until
                    // someone acts on them manually.
                    if (alternateChannelActivationRequestDTO.ActivationRequestPayloadOrigin.In(
                        (int)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestOrigin.BankToMobile,
                        (int)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestOrigin.MobileToBank))
                    {
                        // When the Mpesa check is not bypassed, the broker is asked to process
                        // account alerts for this request.
                        if (!alternateChannelActivationRequestDTO.BypassMpesaKYCValidation)
                        {
                            _brokerService.ProcessAlternateChannelActivationRequestAccountAlerts(
                                Infrastructure.Crosscutting.Framework.Utils.DMLCommand.None, serviceHeader,
                                alternateChannelActivationRequestDTO);
                        }
                        // When the Iprs check is not bypassed, a Scheduled adhoc population
                        // register query is saved and handed to the broker by its Id. The query
                        // carries AlternateChannelActivationRequestId, which is what
                        // SyncAdhocPopulationRegisterQueryResponse takes to tie a response back to
                        // this request.
                        if (!alternateChannelActivationRequestDTO.BypassIprsKYCValidation)
                        {
                            //create an adhoc population register query
                            var adhocPopulationRegisterQueryDTO = new AdhocPopulationRegisterQueryDTO
                            {
                                IdentityType = (byte)
                                    Infrastructure.Crosscutting.Framework.Utils.AdhocPopulationRegisterQueryIdentityType
                                        .IdentityNumber,
                                IdentityNumber = alternateChannelActivationRequestDTO.ActivationRequestPayloadIdentityNumber,
                                AlternateChannelActivationRequestId = alternateChannelActivationRequestDTO.Id,
                                BranchId = alternateChannelActivationRequestDTO.CustomerBranchId
                            };
                            // A null result or an empty Id from the helper means nothing was
                            // queued, and the broker call is skipped.
                            adhocPopulationRegisterQueryDTO =
                                AddNewAdhocPopulationRegisterQuery(adhocPopulationRegisterQueryDTO, serviceHeader);
                            if (adhocPopulationRegisterQueryDTO != null &&
                                adhocPopulationRegisterQueryDTO.Id != Guid.Empty)
                            {
                                _brokerService.ProcessAdhocPopulationRegisterQueries(
                                    Infrastructure.Crosscutting.Framework.Utils.DMLCommand.None, serviceHeader,
                                    adhocPopulationRegisterQueryDTO.Id);
                            }
                        }
                        // Verification is attempted at once, but it only acts when the required
                        // KYC sets are already verified, as when both bypass flags are set.
                        // Otherwise it does nothing, and a later sync call tries again.
                        VerifyAlternateChannelActivationRequestAutomatically(
                            alternateChannelActivationRequestDTO.Id, serviceHeader);
                    }
                }).ContinueWith(t =>
                {
                    if (t.IsFaulted)
                    {
                        // The task is not awaited, so this continuation is the only place its
                        // exceptions surface.
                        _logger.LogError(t.Exception.GetFullMessage());
                    }
                });
            }
            return result;
        }

        /// <summary>
        /// SyncAdhocPopulationRegisterQueryResponse
        /// </summary>
        /// <param name="alternateChannelActivationRequestId"></param>
        /// <param name="adhocPopulationRegisterQueryDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public bool SyncAdhocPopulationRegisterQueryResponse(Guid alternateChannelActivationRequestId, AdhocPopulationRegisterQueryDTO adhocPopulationRegisterQueryDTO, ServiceHeader serviceHeader)
        {
            var result = false;
            // The stored request is loaded first; its activation payload supplies the input side
            // of the comparison below.
            var alternateChannelActivationRequestDTO = FindAlternateChannelActivationRequest(alternateChannelActivationRequestId, serviceHeader);
            // A non-blank ErrorResponse, a missing request or a null response skips the update and
            // returns false.
            if (alternateChannelActivationRequestDTO != null && adhocPopulationRegisterQueryDTO != null && string.IsNullOrWhiteSpace(adhocPopulationRegisterQueryDTO.ErrorResponse))
            {
                #region We can now have a complete population payload
                using (var dbContextScope = _dbContextScopeFactory.Create())
                {
                    var matched = _alternateChannelActivationRequestRepository.Get(alternateChannelActivationRequestId, serviceHeader);
                    if (matched != null)
                    {
                        // The input string is built exactly as in
                        // SyncAlternateChannelActivationRequestPayload, so both scores measure the
                        // same applicant text.
                        var levenshteinScoreInputValue = alternateChannelActivationRequestDTO.ActivationRequestPayloadFirstName + " " + alternateChannelActivationRequestDTO.ActivationRequestPayloadMiddleName + " " + alternateChannelActivationRequestDTO.ActivationRequestPayloadLastName + " " + alternateChannelActivationRequestDTO.ActivationRequestPayloadIdentityNumber + " " + alternateChannelActivationRequestDTO.ActivationRequestPayloadYearOfBirth;
                        levenshteinScoreInputValue = levenshteinScoreInputValue.ToUpperInvariant();
                        // The test side is the register's first name, other name, surname,
                        // identity number and year of birth, upper-cased the same way.
                        var levenshteinScoreTestValue = adhocPopulationRegisterQueryDTO.FirstName + " " + adhocPopulationRegisterQueryDTO.OtherName + " " + adhocPopulationRegisterQueryDTO.Surname + " " + adhocPopulationRegisterQueryDTO.IdentityNumber + " " + adhocPopulationRegisterQueryDTO.YearOfBirth;
                        levenshteinScoreTestValue = levenshteinScoreTestValue.ToUpperInvariant();
                        var levenshteinScorePercentage = UberUtil.ComputeLevenshteinScore(levenshteinScoreInputValue, levenshteinScoreTestValue);
                        // The payload status is set to Verified outright; only the ErrorResponse
                        // check gates it. The register's own status is not consulted, and
                        // IDNumber, not IdentityNumber, is what gets stored.
                        matched.PopulationRegisterPayload = new PopulationRegisterPayload
                            (
                            (byte) Infrastructure.Crosscutting.Framework.Utils.AdhocPopulationRegisterQueryStatusType.Verified,
                            adhocPopulationRegisterQueryDTO.IDNumber,
                            adhocPopulationRegisterQueryDTO.SerialNumber,
                            adhocPopulationRegisterQueryDTO.Gender,
                            adhocPopulationRegisterQueryDTO.FirstName,
                            adhocPopulationRegisterQueryDTO.OtherName,
                            adhocPopulationRegisterQueryDTO.Surname,
                            adhocPopulationRegisterQueryDTO.DateOfBirth,
                            adhocPopulationRegisterQueryDTO.DateOfDeath,
                            adhocPopulationRegisterQueryDTO.DateOfIssue,
                            adhocPopulationRegisterQueryDTO.DateOfExpiry,
                            levenshteinScoreInputValue,
                            levenshteinScoreTestValue,
                            levenshteinScorePercentage
                            );
                        result = (dbContextScope.SaveChanges(serviceHeader) >= 0);
                    }
                }
                #endregion
                // Unlike the payload sync, verification runs synchronously on this thread, after
                // the population payload is committed.
                if (result)
                {
                    VerifyAlternateChannelActivationRequestAutomatically(alternateChannelActivationRequestId, serviceHeader);
                }
            }
            return result;
        }

        /// <summary>
        /// SyncMobileToBankRequest
        /// Matches a mobile to bank request to a bank to mobile activation request by bill reference,
        /// stores its KYC payload and then attempts automatic verification
        /// </summary>
        /// <param name="mobileToBankRequestDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public Tuple<bool, Guid> SyncMobileToBankRequest(MobileToBankRequestDTO mobileToBankRequestDTO, ServiceHeader serviceHeader)
        {
            Tuple<bool, Guid> result = null;
            // MSISDN and BillRefNumber must both be non-blank. Otherwise the result stays null
            // rather than a false tuple.
            if (mobileToBankRequestDTO != null && !string.IsNullOrWhiteSpace(mobileToBankRequestDTO.MSISDN) && !string.IsNullOrWhiteSpace(mobileToBankRequestDTO.BillRefNumber))
            {
                using (var dbContextScope = _dbContextScopeFactory.Create())
                {
                    //find the alternate channel activation request
                    var query = (mobileToBankRequestDTO.BillRefNumber ?? "").ToUpper();
                    ISpecification<AlternateChannelActivationRequest> specification = AlternateChannelActivationRequestSpecifications.AlternateChannelActivationRequestWithAlternateChannelTypeAndOriginAndBillReference((int)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelType.MobileBankingChannel, (int)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestOrigin.BankToMobile, query);
                    var matchedCollection = _alternateChannelActivationRequestRepository.AllMatching(specification, serviceHeader);
                    if (matchedCollection != null && matchedCollection.Any())
                    {
                        // The first candidate whose payment payload is not yet Verified takes this
                        // payment, and the loop then stops, so one payment satisfies at most one
                        // request. With two requests on the same bill reference where the first is
                        // already Verified, the second is chosen.
                        foreach (var item in matchedCollection)
                        {
                            if (item.ConsumerToBusinessPayload.Status != (byte)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestConsumerToBusinessPayloadStatus.Verified)
                            {
                                // The entity is fetched again by Id inside this scope before it is
                                // changed.
                                var matched = _alternateChannelActivationRequestRepository.Get(item.Id, serviceHeader);
                                if (matched != null)
                                {
                                    // Here only the first, middle and last names are compared,
                                    // against the payment's KYCInfo taken as is; identity number
                                    // and year of birth play no part.
                                    var levenshteinScoreInputValue = matched.ActivationRequestPayload.FirstName + " " + matched.ActivationRequestPayload.MiddleName + " " + matched.ActivationRequestPayload.LastName;
                                    levenshteinScoreInputValue = levenshteinScoreInputValue.ToUpperInvariant();
                                    var levenshteinScoreTestValue = mobileToBankRequestDTO.KYCInfo ?? "";
                                    levenshteinScoreTestValue = levenshteinScoreTestValue.ToUpperInvariant();
                                    var levenshteinScorePercentage = UberUtil.ComputeLevenshteinScore(levenshteinScoreInputValue, levenshteinScoreTestValue);
                                    // The payment's own Id goes into the payload as its origin
                                    // identifier. PostMobileToBankRequest later follows that
                                    // identifier to load and post the payment.
                                    matched.ConsumerToBusinessPayload = new ConsumerToBusinessPayload((byte)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestConsumerToBusinessPayloadStatus.Verified, mobileToBankRequestDTO.MSISDN, mobileToBankRequestDTO.BusinessShortCode, mobileToBankRequestDTO.TransID, mobileToBankRequestDTO.TransAmount, mobileToBankRequestDTO.TransTime, mobileToBankRequestDTO.BillRefNumber, mobileToBankRequestDTO.KYCInfo, mobileToBankRequestDTO.Id, levenshteinScoreInputValue, levenshteinScoreTestValue, levenshteinScorePercentage);
                                    if (dbContextScope.SaveChanges(serviceHeader) >= 0)
                                    {
                                        result = new Tuple<bool, Guid>(true, matched.Id);
                                    }
                                }
                                // The break sits outside the null check, so even if the re-fetch
                                // returns null, no later candidate is tried.
                                break;
                            }
                        }
                    }
                }
                // Verification runs after the scope is disposed, using the Id in Item2, so it
                // reads the committed payment payload.
                if (result != null && result.Item1)
                {
                    VerifyAlternateChannelActivationRequestAutomatically(result.Item2, serviceHeader);
                }
            }
            return result;
        }

        /// <summary>
        /// SyncMandatoryCustomerEnrollmentSpecifications
        /// Syncs the mandatory specifications upon successful addition of a customer
        /// --CUSTOMER ACCOUNTS - based on the membership class of the customer
        /// --DEBIT TYPE CHARGES - posted against the matching customer accounts
        /// --SIGNATORIES - for the customer's SAVINGS accounts
        /// --ALTERNATE CHANNEL ACTIVATION REQUESTS - for channels that require activation
        /// </summary>
        /// <param name="customerDTO"></param>
        /// <param name="mandatoryProducts"></param>
        /// <param name="mandatoryDebitTypes"></param>
        /// <param name="mandatoryAlternateChannels"></param>
        /// <param name="enrollmentRequestSignatories"></param>
        /// <param name="moduleNavigationItemCode"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public bool SyncMandatoryCustomerEnrollmentSpecifications(CustomerDTO customerDTO, ProductCollectionInfo mandatoryProducts, List<DebitTypeDTO> mandatoryDebitTypes, List<MembershipClassAlternateChannelDTO> mandatoryAlternateChannels, List<EnrollmentRequestSignatoryDTO> enrollmentRequestSignatories, int moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            var result = false;
            // A null customer or null mandatory products returns false and does nothing.
            if (customerDTO != null && mandatoryProducts != null)
            {
                // Accounts come first: debit-type charges and signatories need the accounts to
                // exist. The method's return value is this call's result alone; the later steps do
                // not change it.
                result = _customerAccountAppService.AddNewCustomerAccounts(customerDTO, mandatoryProducts.SavingsProductCollection, mandatoryProducts.InvestmentProductCollection, mandatoryProducts.LoanProductCollection, serviceHeader);
                if (result)
                {
                    //sync debit types
                    if (mandatoryDebitTypes != null && mandatoryDebitTypes.Any())
                    {
                        // Without a cached posting period, all mandatory charges are skipped
                        // silently, while signatories and channels still proceed.
                        var postingPeriodDTO = _postingPeriodAppService.FindCachedCurrentPostingPeriod(serviceHeader);
                        if (postingPeriodDTO != null)
                        {
                            var journals = new List<Journal>();
                            foreach (var debitType in mandatoryDebitTypes)
                            {
                                // The charge attaches to an account of the debit type's target
                                // product. When several exist, the first is used, and when none
                                // exists, that debit type posts nothing.
                                CustomerAccountDTO customerAccountDTO = null;
                                //determine if an account associated with the mandatory debittype exists - this is through the savings bill reference number etc
                                var existingCustomerAccountDTOCollection =
                                    _customerAccountAppService
                                        .FindCustomerAccountDTOsByCustomerIdAndCustomerAccountTypeTargetProductId(
                                            customerDTO.Id, debitType.CustomerAccountTypeTargetProductId,
                                            serviceHeader);
                                if (existingCustomerAccountDTOCollection != null && existingCustomerAccountDTOCollection.Any())
                                {
                                    //at this point just pick the first one
                                    customerAccountDTO = existingCustomerAccountDTOCollection.FirstOrDefault();
                                }
                                if (customerAccountDTO != null)
                                {
                                    // Each returned tariff becomes one journal, which carries the
                                    // tariff's amount, description and type and a till reference
                                    // of "Enrollment - " plus the customer's padded serial number.
                                    var debitTypeTariffs = _commissionAppService.ComputeTariffsByDebitType(debitType.Id, 0m, 1d, customerAccountDTO, serviceHeader, true);
                                    debitTypeTariffs.ForEach(tariff =>
                                    {
                                        // The cast of BranchId to Guid throws if the customer has
                                        // no branch.
                                        var journal = JournalFactory.CreateJournal(null, postingPeriodDTO.Id, (Guid)customerDTO.BranchId, null, tariff.Amount, tariff.Description, debitType.Description, "Enrollment - " + customerDTO.PaddedSerialNumber, moduleNavigationItemCode, (int)Infrastructure.Crosscutting.Framework.Utils.SystemTransactionCode.RegisterEnrollment, null, serviceHeader, tariff.Type, true);
                                        // The tariff's credit and debit GL accounts are passed in
                                        // that order. The same customer account is given for both
                                        // customer-account arguments.
                                        _journalEntryPostingService.PerformDoubleEntry(journal, tariff.CreditGLAccountId, tariff.DebitGLAccountId, customerAccountDTO, customerAccountDTO, null, null);
                                        journals.Add(journal);
                                    });
                                }
                            }
                            // All journals from all debit types go to the database in one bulk
                            // call after the loop; the callback is empty.
                            _journalEntryPostingService.BulkSave(serviceHeader, cb => { }, journals);
                        }
                    }
                    //sync signatories
                    if (enrollmentRequestSignatories != null && enrollmentRequestSignatories.Any())
                    {
                        // Signatories attach only to savings accounts.
                        var existingCustomerAccountDTOCollection =
                            _customerAccountAppService
                                .FindCustomerAccountsByCustomerIdAndCustomerAccountTypeProductCode(
                                    customerDTO.Id, (byte)Infrastructure.Crosscutting.Framework.Utils.CustomerAccountTypeProductCode.Savings,
                                    serviceHeader);
                        if (existingCustomerAccountDTOCollection != null && existingCustomerAccountDTOCollection.Any())
                        {
                            var customerAccountSignatoryDTOCollection = new List<CustomerAccountSignatoryDTO>();
                            // Every signatory is copied onto every savings account: two accounts
                            // and three signatories give six records, added in one call.
                            foreach (var existingCustomerAccountDTO in existingCustomerAccountDTOCollection)
                            {
                                foreach (var signatory in enrollmentRequestSignatories)
                                {
                                    customerAccountSignatoryDTOCollection.Add(new CustomerAccountSignatoryDTO
                                    {
                                        CustomerAccountId = existingCustomerAccountDTO.Id,
                                        Salutation = signatory.Salutation,
                                        FirstName = signatory.FirstName,
                                        LastName = signatory.LastName,
                                        IdentityCardType = signatory.IdentityCardType,
                                        IdentityCardNumber = signatory.IdentityCardNumber,
                                        Gender = signatory.Gender,
                                        Relationship = signatory.Relationship,
                                        AddressAddressLine1 = signatory.AddressAddressLine1,
                                        AddressAddressLine2 = signatory.AddressAddressLine2,
                                        AddressStreet = signatory.AddressStreet,
                                        AddressPostalCode = signatory.AddressPostalCode,
                                        AddressCity = signatory.AddressCity,
                                        AddressEmail = signatory.AddressEmail,
                                        AddressLandLine = signatory.AddressLandLine,
                                        AddressMobileLine = signatory.AddressMobileLine,
                                        AddressInternet = signatory.AddressInternet,
                                        Remarks = signatory.Remarks
                                    });
                                }
                            }
                            _customerAccountSignatoryAppService.AddNewCustomerAccountSignatories(customerAccountSignatoryDTOCollection, serviceHeader);
                        }
                    }
                    //sync alternate channels
                    if (mandatoryAlternateChannels != null && mandatoryAlternateChannels.Any())
                    {
                        // All channel requests are added in one scope and committed by one
                        // SaveChanges. Unlike AddNewAlternateChannelActivationRequest, no check
                        // for existing requests is made here.
                        using (var dbContextScope = _dbContextScopeFactory.Create())
                        {
                            foreach (var item in mandatoryAlternateChannels)
                            {
                                // Channels that do not require activation get no request.
                                if (item.RequireActivation)
                                {
                                    // The bill reference uses the same formula as in
                                    // AddNewAlternateChannelActivationRequest: identity card
                                    // number followed by the class's principal savings product
                                    // bill reference number.
                                    var alternateChannelActivationRequestDTO = new AlternateChannelActivationRequestDTO
                                    {
                                        CustomerId = customerDTO.Id,
                                        BypassIprsKYCValidation = item.MembershipClassBypassIprsKYCValidation,
                                        BypassMpesaKYCValidation = item.MembershipClassBypassMpesaKYCValidation,
                                        AlternateChannelType = item.AlternateChannelType,
                                        BillReference = customerDTO.IndividualIdentityCardNumber + item.MembershipClassPrincipalSavingsProductBillReferenceNumber,
                                    };
                                    // The DTO sets only a few fields, so the three payloads are
                                    // built from the DTO's default values until the sync methods
                                    // fill them.
                                    var activationRequestPayload = new ActivationRequestPayload(alternateChannelActivationRequestDTO.ActivationRequestPayloadOrigin, alternateChannelActivationRequestDTO.ActivationRequestPayloadOriginIdentifier, alternateChannelActivationRequestDTO.ActivationRequestPayloadTransactionCode, alternateChannelActivationRequestDTO.ActivationRequestPayloadIdentityNumber, alternateChannelActivationRequestDTO.ActivationRequestPayloadFirstName, alternateChannelActivationRequestDTO.ActivationRequestPayloadMiddleName, alternateChannelActivationRequestDTO.ActivationRequestPayloadLastName, alternateChannelActivationRequestDTO.ActivationRequestPayloadYearOfBirth, alternateChannelActivationRequestDTO.ActivationRequestPayloadLevenshteinScoreInputValue, alternateChannelActivationRequestDTO.ActivationRequestPayloadLevenshteinScoreTestValue, alternateChannelActivationRequestDTO.ActivationRequestPayloadLevenshteinScorePercentage);
                                    var populationRegisterPayload = new PopulationRegisterPayload(alternateChannelActivationRequestDTO.PopulationRegisterPayloadStatus, alternateChannelActivationRequestDTO.PopulationRegisterPayloadIDNumber, alternateChannelActivationRequestDTO.PopulationRegisterPayloadSerialNumber, alternateChannelActivationRequestDTO.PopulationRegisterPayloadGender, alternateChannelActivationRequestDTO.PopulationRegisterPayloadFirstName, alternateChannelActivationRequestDTO.PopulationRegisterPayloadOtherName, alternateChannelActivationRequestDTO.PopulationRegisterPayloadSurname, alternateChannelActivationRequestDTO.PopulationRegisterPayloadDateOfBirth, alternateChannelActivationRequestDTO.PopulationRegisterPayloadDateOfDeath, alternateChannelActivationRequestDTO.PopulationRegisterPayloadDateOfIssue, alternateChannelActivationRequestDTO.PopulationRegisterPayloadDateOfExpiry, alternateChannelActivationRequestDTO.PopulationRegisterPayloadLevenshteinScoreInputValue, alternateChannelActivationRequestDTO.PopulationRegisterPayloadLevenshteinScoreTestValue, alternateChannelActivationRequestDTO.PopulationRegisterPayloadLevenshteinScorePercentage);
                                    var mSingleToMultipleRequestPayload = new ConsumerToBusinessPayload(alternateChannelActivationRequestDTO.ConsumerToBusinessPayloadStatus, alternateChannelActivationRequestDTO.ConsumerToBusinessPayloadMSISDN, alternateChannelActivationRequestDTO.ConsumerToBusinessPayloadBusinessShortCode, alternateChannelActivationRequestDTO.ConsumerToBusinessPayloadTransID, alternateChannelActivationRequestDTO.ConsumerToBusinessPayloadTransAmount, alternateChannelActivationRequestDTO.ConsumerToBusinessPayloadTransTime, alternateChannelActivationRequestDTO.ConsumerToBusinessPayloadBillRefNumber, alternateChannelActivationRequestDTO.ConsumerToBusinessPayloadKYCInfo, alternateChannelActivationRequestDTO.ConsumerToBusinessPayloadOriginIdentifier, alternateChannelActivationRequestDTO.ConsumerToBusinessPayloadLevenshteinScoreInputValue, alternateChannelActivationRequestDTO.ConsumerToBusinessPayloadLevenshteinScoreTestValue, alternateChannelActivationRequestDTO.ConsumerToBusinessPayloadLevenshteinScorePercentage);
                                    var alternateChannelActivationRequest = AlternateChannelActivationRequestFactory.CreateAlternateChannelActivationRequest(alternateChannelActivationRequestDTO.CustomerId, alternateChannelActivationRequestDTO.BypassIprsKYCValidation, alternateChannelActivationRequestDTO.BypassMpesaKYCValidation, alternateChannelActivationRequestDTO.AlternateChannelType, alternateChannelActivationRequestDTO.BillReference, activationRequestPayload, populationRegisterPayload, mSingleToMultipleRequestPayload);
                                    alternateChannelActivationRequest.Status = (byte)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestStatusType.Pending;
                                    alternateChannelActivationRequest.IPNEnabled = true;
                                    _alternateChannelActivationRequestRepository.Add(alternateChannelActivationRequest, serviceHeader);
                                }
                                
                            }
                            // SaveChanges is called even when no channel required activation.
                            dbContextScope.SaveChanges(serviceHeader);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// ParseAlternateChannelActivationRequestImport
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public BatchImportParseInfo ParseAlternateChannelActivationRequestImport(string fileName, ServiceHeader serviceHeader)
        {
            BatchImportParseInfo parseInfo = null;
            // Without broker settings, an upload directory or a file name, or when the file is
            // absent, null is returned.
            var serviceBrokerSettings = _serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader);
            if (serviceBrokerSettings != null && !string.IsNullOrWhiteSpace(serviceBrokerSettings.FileUploadDirectory) && !string.IsNullOrWhiteSpace(fileName))
            {
                var filePath = Path.Combine(serviceBrokerSettings.FileUploadDirectory, fileName);
                if (File.Exists(filePath))
                {
                    var proposedCollection = new List<BatchImportEntryWrapper>();
                    //let KBCSv assume the first row is the header
                    using (var csvStreamReader = new StreamReader(filePath))
                    using (var csvReader = new CsvReader(csvStreamReader))
                    {
                        // The first row is read as the header. Only data rows with exactly three
                        // fields are kept; other rows are dropped without a mismatch entry.
                        csvReader.ReadHeaderRecord();
                        while (csvReader.HasMoreRecords)
                        {
                            var record = csvReader.ReadDataRecord();
                            if (record.Count == 3)
                            {
                                #region Get the items
                                // Column1 is treated as a payroll number and Column3 as a channel
                                // type number; Column2 does not enter the matching.
                                var proposedItem = new BatchImportEntryWrapper
                                {
                                    Column1 = record[0],
                                    Column2 = record[1],
                                    Column3 = record[2]
                                };
                                proposedCollection.Add(proposedItem);
                                #endregion
                            }
                        }
                    }
                    // A file with no usable rows also leaves the result null.
                    if (proposedCollection.Any())
                    {
                        parseInfo = new BatchImportParseInfo
                        {
                            MatchedCollection10 = new List<AlternateChannelActivationRequestDTO>(),
                            MismatchedCollection = new List<BatchImportEntryWrapper>()
                        };
                        // count is the zero-based index among the kept rows, so "Record #0" is the
                        // first three-field data row, not a file line number.
                        var count = 0;
                        proposedCollection.ForEach(item =>
                        {
                            // One payroll number can resolve to several customers, and each is
                            // judged separately.
                            var matched = _sqlCommandAppService.FindCustomersByPayrollNumber(item.Column1, serviceHeader);
                            if (matched != null && matched.Any())
                            {
                                foreach (var customerDTO in matched)
                                {
                                    // A customer already matched by an earlier row is skipped
                                    // silently, with no mismatch remark. Because every accepted
                                    // entry is MobileBankingChannel, the batch holds at most one
                                    // entry per customer.
                                    if (!parseInfo.MatchedCollection10.Any(x => x.CustomerId == customerDTO.Id))
                                    {
                                        if (customerDTO.MembershipClassId != null)
                                        {
                                            int alternateChannelType = 0;
                                            // Column3 must parse as an integer and equal
                                            // MobileBankingChannel; any other number, or text that
                                            // does not parse, lands in the mismatched collection.
                                            if (int.TryParse(item.Column3, out alternateChannelType))
                                            {
                                                if (alternateChannelType == (int) Infrastructure.Crosscutting.Framework.Utils.AlternateChannelType.MobileBankingChannel)
                                                {
                                                    var membershipClassAlternateChannelDTO = _membershipClassAppService.FindMembershipClassAlternateChannel((Guid)customerDTO.MembershipClassId, alternateChannelType, serviceHeader);
                                                    if (membershipClassAlternateChannelDTO != null)
                                                    {
                                                        // The bypass flags come from the membership class's
                                                        // configuration for this channel, and the bill
                                                        // reference uses the same identity-plus-suffix rule
                                                        // as elsewhere.
                                                        parseInfo.MatchedCollection10.Add(new AlternateChannelActivationRequestDTO
                                                        {
                                                            CustomerId = customerDTO.Id,
                                                            BypassIprsKYCValidation = membershipClassAlternateChannelDTO.MembershipClassBypassIprsKYCValidation,
                                                            BypassMpesaKYCValidation = membershipClassAlternateChannelDTO.MembershipClassBypassMpesaKYCValidation,
                                                            AlternateChannelType = alternateChannelType,
                                                            BillReference = customerDTO.IndividualIdentityCardNumber + membershipClassAlternateChannelDTO.MembershipClassPrincipalSavingsProductBillReferenceNumber
                                                        });
                                                    }
                                                    else
                                                    {
                                                        item.Remarks = string.Format("Record #{0} - membership class alternate channel is NULL '{1}'.", count, item.Column3);
                                                        parseInfo.MismatchedCollection.Add(item);
                                                    }
                                                }
                                                else
                                                {
                                                    item.Remarks = string.Format("Record #{0} - invalid alternate channel type '{1}'.", count, item.Column3);
                                                    parseInfo.MismatchedCollection.Add(item);
                                                }
                                            }
                                            else
                                            {
                                                item.Remarks = string.Format("Record #{0} - alternate channel type parsing failed '{1}'.", count, item.Column3);
                                                parseInfo.MismatchedCollection.Add(item);
                                            }
                                        }
                                        else
                                        {
                                            // The remark quotes Column3 even though the missing
                                            // field is the membership class.
                                            item.Remarks = string.Format("Record #{0} - customer membership class identifier missing '{1}'.", count, item.Column3);
                                            parseInfo.MismatchedCollection.Add(item);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                item.Remarks = string.Format("Record #{0} - no match for customer by payroll number '{1}'.", count, item.Column1);
                                parseInfo.MismatchedCollection.Add(item);
                            }
                            count++;
                        });
                        if (parseInfo.MatchedCollection10.Any())
                        {
                            // Persistence runs in the background after the parse result has been
                            // returned. The caller therefore sees MatchedCollection10 before those
                            // requests exist, and a fault reaches only the log.
                            Task.Run(() =>
                            {
                                using (var dbContextScope = _dbContextScopeFactory.Create())
                                {
                                    foreach (var item in parseInfo.MatchedCollection10)
                                    {
                                        bool toAdd = true;
                                        #region Check for duplication
                                        // The same duplicate rule as
                                        // AddNewAlternateChannelActivationRequest is applied
                                        // against stored rows. A customer with an unfinished
                                        // request for this channel is skipped without any entry in
                                        // the returned result.
                                        ISpecification<AlternateChannelActivationRequest> specification = AlternateChannelActivationRequestSpecifications.AlternateChannelActivationRequestWithCustomerIdAndAlternateChannelType(item.CustomerId, item.AlternateChannelType);
                                        var matchedCollection = _alternateChannelActivationRequestRepository.AllMatching(specification, serviceHeader);
                                        if (matchedCollection != null)
                                        {
                                            if (matchedCollection.Any(x => !(x.Status == (byte)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestStatusType.ApprovedAuto || x.Status == (byte)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestStatusType.ApprovedManual)))
                                            {
                                                //prevent creation since we have a pending request
                                                toAdd = false;
                                            }
                                        }
                                        #endregion
                                        if (toAdd)
                                        {
                                            #region Add new request
                                            var activationRequestPayload = new ActivationRequestPayload(item.ActivationRequestPayloadOrigin, item.ActivationRequestPayloadOriginIdentifier, item.ActivationRequestPayloadTransactionCode, item.ActivationRequestPayloadIdentityNumber, item.ActivationRequestPayloadFirstName, item.ActivationRequestPayloadMiddleName, item.ActivationRequestPayloadLastName, item.ActivationRequestPayloadYearOfBirth, item.ActivationRequestPayloadLevenshteinScoreInputValue, item.ActivationRequestPayloadLevenshteinScoreTestValue, item.ActivationRequestPayloadLevenshteinScorePercentage);
                                            var populationRegisterPayload = new PopulationRegisterPayload(item.PopulationRegisterPayloadStatus, item.PopulationRegisterPayloadIDNumber, item.PopulationRegisterPayloadSerialNumber, item.PopulationRegisterPayloadGender, item.PopulationRegisterPayloadFirstName, item.PopulationRegisterPayloadOtherName, item.PopulationRegisterPayloadSurname, item.PopulationRegisterPayloadDateOfBirth, item.PopulationRegisterPayloadDateOfDeath, item.PopulationRegisterPayloadDateOfIssue, item.PopulationRegisterPayloadDateOfExpiry, item.PopulationRegisterPayloadLevenshteinScoreInputValue, item.PopulationRegisterPayloadLevenshteinScoreTestValue, item.PopulationRegisterPayloadLevenshteinScorePercentage);
                                            var mSingleToMultipleRequestPayload = new ConsumerToBusinessPayload(item.ConsumerToBusinessPayloadStatus, item.ConsumerToBusinessPayloadMSISDN, item.ConsumerToBusinessPayloadBusinessShortCode, item.ConsumerToBusinessPayloadTransID, item.ConsumerToBusinessPayloadTransAmount, item.ConsumerToBusinessPayloadTransTime, item.ConsumerToBusinessPayloadBillRefNumber, item.ConsumerToBusinessPayloadKYCInfo, item.ConsumerToBusinessPayloadOriginIdentifier, item.ConsumerToBusinessPayloadLevenshteinScoreInputValue, item.ConsumerToBusinessPayloadLevenshteinScoreTestValue, item.ConsumerToBusinessPayloadLevenshteinScorePercentage);
                                            var alternateChannelActivationRequest = AlternateChannelActivationRequestFactory.CreateAlternateChannelActivationRequest(item.CustomerId, item.BypassIprsKYCValidation, item.BypassMpesaKYCValidation, item.AlternateChannelType, item.BillReference, activationRequestPayload, populationRegisterPayload, mSingleToMultipleRequestPayload);
                                            alternateChannelActivationRequest.Status = (byte)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestStatusType.Pending;
                                            alternateChannelActivationRequest.IPNEnabled = true;
                                            _alternateChannelActivationRequestRepository.Add(alternateChannelActivationRequest, serviceHeader);
                                            #endregion
                                        }
                                    }
                                    // All new requests from the import are committed together by a
                                    // single SaveChanges.
                                    dbContextScope.SaveChanges(serviceHeader);
                                }
                            }).ContinueWith(t =>
                            {
                                if (t.IsFaulted)
                                {
                                    _logger.LogError(t.Exception.GetFullMessage());
                                }
                            });
                        }
                    }
                }
            }
            return parseInfo;
        }

        /// <summary>
        /// VerifyAlternateChannelActivationRequestManually
        /// </summary>
        /// <param name="alternateChannelActivationRequestDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public bool VerifyAlternateChannelActivationRequestManually(AlternateChannelActivationRequestDTO alternateChannelActivationRequestDTO, ServiceHeader serviceHeader)
        {
            var result = false;
            // A null DTO returns false.
            if (alternateChannelActivationRequestDTO != null)
            {
                using (var dbContextScope = _dbContextScopeFactory.Create())
                {
                    //fetch and update
                    var matched = _alternateChannelActivationRequestRepository.Get(alternateChannelActivationRequestDTO.Id, serviceHeader);
                    // Manual approval is accepted only from Validating or RejectedAuto. Pending,
                    // approved and Exception rows are left as they are and return false.
                    if (matched != null && matched.Status.In((byte)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestStatusType.Validating, (byte)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestStatusType.RejectedAuto)) //(AWAITING VERIFICATION, FAILED VERIFICATION)
                    {
                        // IPNStatus is reset to Pending so the bank-to-mobile dispatch below fires
                        // for an IPN-enabled request.
                        matched.IPNStatus = (byte)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestIPNStatus.Pending;
                        matched.IPNResponse = null;
                        matched.Status = (byte)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestStatusType.ApprovedManual;
                        matched.VerificationRemarks = alternateChannelActivationRequestDTO.VerificationRemarks;
                        matched.VerifiedBy = serviceHeader.ApplicationUserName;
                        matched.VerifiedDate = DateTime.Now;
                        // The caller's DTO is brought in line with the new status and IPN status,
                        // because the background task reads those two fields from it. Origin and
                        // IPNEnabled are still taken from the caller's copy.
                        alternateChannelActivationRequestDTO.IPNStatus = matched.IPNStatus;
                        alternateChannelActivationRequestDTO.Status = matched.Status;
                        // Here the result needs at least one changed row, not merely a save that
                        // did not throw.
                        result = (dbContextScope.SaveChanges(serviceHeader) > 0);
                    }
                }
                if (result)
                {
                    Task.Run(() =>
                    {
                        // The IPN dispatch needs BankToMobile origin, IPNEnabled and a Pending IPN
                        // status; the last of these always holds after the reset above.
                        if (alternateChannelActivationRequestDTO.ActivationRequestPayloadOrigin == (int)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestOrigin.BankToMobile && alternateChannelActivationRequestDTO.IPNEnabled && alternateChannelActivationRequestDTO.IPNStatus == (byte)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestIPNStatus.Pending)
                        {
                            _brokerService.ProcessBankToMobileAlternateChannelActivationRequests(Infrastructure.Crosscutting.Framework.Utils.DMLCommand.Update, serviceHeader, alternateChannelActivationRequestDTO);
                        }
                        // After a successful save the status is ApprovedManual, so finalization
                        // always runs here; it is ordered after the IPN dispatch within the same
                        // task.
                        if (alternateChannelActivationRequestDTO.Status == (int)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestStatusType.ApprovedManual)
                        {
                            FinalizeAlternateChannelActivationRequest(alternateChannelActivationRequestDTO, serviceHeader);
                        }
                    }).ContinueWith(t =>
                    {
                        if (t.IsFaulted)
                        {
                            _logger.LogError(t.Exception.GetFullMessage());
                        }
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// RejectAlternateChannelActivationRequest
        /// </summary>
        /// <param name="alternateChannelActivationRequestDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public bool RejectAlternateChannelActivationRequest(AlternateChannelActivationRequestDTO alternateChannelActivationRequestDTO, ServiceHeader serviceHeader)
        {
            var result = false;
            // A null DTO returns false.
            if (alternateChannelActivationRequestDTO != null)
            {
                using (var dbContextScope = _dbContextScopeFactory.Create())
                {
                    //fetch and update
                    var matched = _alternateChannelActivationRequestRepository.Get(alternateChannelActivationRequestDTO.Id, serviceHeader);
                    // Any status can be rejected; no status check is made.
                    if (matched != null)
                    {
                        #region Remove matched
                        // The removal and the history insert share one scope, so the single
                        // SaveChanges below commits both or neither.
                        _alternateChannelActivationRequestRepository.Remove(matched, serviceHeader);
                        // The history row copies the customer, bypass flags, channel type, bill
                        // reference and all three payloads from the stored entity.
                        var proposed = AlternateChannelActivationRequestHistoryFactory.CreateAlternateChannelActivationRequestHistory(matched.CustomerId, matched.BypassIprsKYCValidation, matched.BypassMpesaKYCValidation, (int)matched.AlternateChannelType, matched.BillReference, matched.ActivationRequestPayload, matched.PopulationRegisterPayload, matched.ConsumerToBusinessPayload, serviceHeader);
                        proposed.Status = (byte)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestStatusType.RejectedManual;
                        proposed.RejectionRemarks = alternateChannelActivationRequestDTO.RejectionRemarks;
                        proposed.RejectedBy = serviceHeader.ApplicationUserName;
                        proposed.RejectedDate = DateTime.Now;
                        proposed.IPNEnabled = matched.IPNEnabled;
                        // The IPN fields come from the caller's DTO, while IPNEnabled and the
                        // third-party notification fields come from the stored entity.
                        proposed.IPNStatus = (byte)alternateChannelActivationRequestDTO.IPNStatus;
                        proposed.IPNResponse = alternateChannelActivationRequestDTO.IPNResponse;
                        proposed.OutgoingPlainTextPayload = alternateChannelActivationRequestDTO.OutgoingPlainTextPayload;
                        proposed.OutgoingCipherTextPayload = alternateChannelActivationRequestDTO.OutgoingCipherTextPayload;
                        proposed.IsThirdPartyNotified = matched.IsThirdPartyNotified;
                        proposed.ThirdPartyNotificationResponse = matched.ThirdPartyNotificationResponse;
                        proposed.ThirdPartyNotificationOutgoingCipherTextPayload = matched.ThirdPartyNotificationOutgoingCipherTextPayload;
                        proposed.ThirdPartyNotificationOutgoingPlainTextPayload = matched.ThirdPartyNotificationOutgoingPlainTextPayload;
                        _alternateChannelActivationRequestHistoryRepository.Add(proposed, serviceHeader);
                        #endregion
                        // The result needs at least one affected row.
                        result = (dbContextScope.SaveChanges(serviceHeader) > 0);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// ResetAlternateChannelActivationRequestIPNStatus
        /// </summary>
        /// <param name="alternateChannelActivationRequestDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public bool ResetAlternateChannelActivationRequestIPNStatus(AlternateChannelActivationRequestDTO alternateChannelActivationRequestDTO, ServiceHeader serviceHeader)
        {
            var result = false;
            if (alternateChannelActivationRequestDTO != null)
            {
                using (var dbContextScope = _dbContextScopeFactory.Create())
                {
                    //fetch and update
                    var matched = _alternateChannelActivationRequestRepository.Get(alternateChannelActivationRequestDTO.Id, serviceHeader);
                    // Only IPN-enabled requests are reset to Pending with their response and
                    // outgoing payloads cleared.
                    if (matched != null && matched.IPNEnabled)
                    {
                        matched.IPNStatus = (byte)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestIPNStatus.Pending;
                        matched.IPNResponse = null;
                        matched.OutgoingCipherTextPayload = null;
                        matched.OutgoingPlainTextPayload = null;
                    }
                    // The result depends only on the save completing. The broker call below
                    // follows on the same terms, whether or not a row matched or was IPN-enabled,
                    // and it runs synchronously rather than in a background task.
                    result = (dbContextScope.SaveChanges(serviceHeader) >= 0);
                }
                if (result)
                {
                    _brokerService.ProcessBankToMobileAlternateChannelActivationRequests(Infrastructure.Crosscutting.Framework.Utils.DMLCommand.Update, serviceHeader, alternateChannelActivationRequestDTO);
                }
            }
            return result;
        }

        /// <summary>
        /// ResubmitAlternateChannelActivationRequest
        /// </summary>
        /// <param name="alternateChannelActivationRequestDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public bool ResubmitAlternateChannelActivationRequest(AlternateChannelActivationRequestDTO alternateChannelActivationRequestDTO, ServiceHeader serviceHeader)
        {
            var result = false;
            if (alternateChannelActivationRequestDTO != null)
            {
                using (var dbContextScope = _dbContextScopeFactory.Create())
                {
                    //fetch and update
                    var matched = _alternateChannelActivationRequestRepository.Get(alternateChannelActivationRequestDTO.Id, serviceHeader);
                    // The notification fields are cleared only while the request is still Pending.
                    // That lets UpdateAlternateChannelActivationRequestThirdPartyNotification
                    // record a fresh notification.
                    if (matched != null && matched.Status == (byte)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestStatusType.Pending)
                    {
                        matched.IsThirdPartyNotified = false;
                        matched.ThirdPartyNotificationOutgoingCipherTextPayload = null;
                        matched.ThirdPartyNotificationOutgoingPlainTextPayload = null;
                        matched.ThirdPartyNotificationResponse = null;
                    }
                    // As in the other update methods, ">= 0" makes the result true whenever
                    // SaveChanges does not throw, even if nothing matched.
                    result = (dbContextScope.SaveChanges(serviceHeader) >= 0);
                }
            }
            return result;
        }

        /// <summary>
        /// PostAlternateChannelActivationMobileToBankRequest
        /// </summary>
        /// <param name="mobileToBankRequestId"></param>
        /// <param name="moduleNavigationItemCode"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public bool PostAlternateChannelActivationMobileToBankRequest(Guid mobileToBankRequestId, int moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            var result = false;
            // The payment must exist and name a terminal chart of account, which is the debit side
            // of the journal.
            var mobileToBankRequest = FindMobileToBankRequest(mobileToBankRequestId, serviceHeader);
            if (mobileToBankRequest != null && mobileToBankRequest.MobileToBankTerminalChartOfAccountId != Guid.Empty)
            {
                var alternateChannelActivationRequestCollection =
                    FindAlternateChannelActivationRequestsByConsumerToBusinessPayloadTransID(
                        mobileToBankRequest.TransID, serviceHeader);
                // Exactly one request must carry the payment's TransID. Zero matches or several
                // both leave the result false.
                if (alternateChannelActivationRequestCollection != null && alternateChannelActivationRequestCollection.Any() && alternateChannelActivationRequestCollection.Count == 1)
                {
                    var alternateChannelActivationRequestDTO = alternateChannelActivationRequestCollection.FirstOrDefault();
                    // The null-conditional guard covers both a null element and a request whose
                    // customer has no membership class.
                    if (alternateChannelActivationRequestDTO?.CustomerMembershipClassId != null)
                    {
                        var membershipClassAlternateChannelDTO = _membershipClassAppService.FindMembershipClassAlternateChannel((Guid)alternateChannelActivationRequestDTO.CustomerMembershipClassId, alternateChannelActivationRequestDTO.AlternateChannelType, serviceHeader);
                        // The membership class must configure this channel with a principal
                        // savings product; the customer's first account of that product receives
                        // the posting.
                        if (membershipClassAlternateChannelDTO != null && membershipClassAlternateChannelDTO.MembershipClassPrincipalSavingsProductId != null)
                        {
                            var matchedCollection = _customerAccountAppService.FindCustomerAccountDTOsByCustomerIdAndCustomerAccountTypeTargetProductId(alternateChannelActivationRequestDTO.CustomerId, (Guid)membershipClassAlternateChannelDTO.MembershipClassPrincipalSavingsProductId, serviceHeader);
                            if (matchedCollection != null && matchedCollection.Any())
                            {
                                var customerAccountDTO = matchedCollection.FirstOrDefault();
                                if (customerAccountDTO != null)
                                {
                                    //get the current posting period
                                    var postingPeriodDTO = _postingPeriodAppService.FindCachedCurrentPostingPeriod(serviceHeader);
                                    if (postingPeriodDTO != null)
                                    {
                                        var journals = new List<Journal>();
                                        // The narration is the transaction code's description plus
                                        // the sender type description. The counterparty text is
                                        // MSISDN and KYCInfo, and the TransID serves as the till
                                        // reference.
                                        var narration = Infrastructure.Crosscutting.Framework.Utils.EnumHelper.GetDescription(Infrastructure.Crosscutting.Framework.Utils.SystemTransactionCode.ProcessMobileToBankTransaction) + " - " + mobileToBankRequest.SenderTypeDescription;
                                        var drCr = mobileToBankRequest.MSISDN + " - " + mobileToBankRequest.KYCInfo;
                                        var tillNumber = mobileToBankRequest.TransID;
                                        // The journal carries the payment's amount and Id. The
                                        // cast of CustomerBranchId to Guid throws if the customer
                                        // has no branch.
                                        var journal = JournalFactory.CreateJournal(null, postingPeriodDTO.Id, (Guid)alternateChannelActivationRequestDTO.CustomerBranchId, mobileToBankRequest.Id, mobileToBankRequest.TransAmount, narration, drCr, tillNumber, 39321, (int)Infrastructure.Crosscutting.Framework.Utils.SystemTransactionCode.ProcessMobileToBankTransaction, null, serviceHeader, 0, false); //39321 == Posting MOBILE TO BANK REQUEST
                                        // The savings product chart of account is credited and the
                                        // terminal chart of account is debited, using the same
                                        // argument order as the enrollment journals.
                                        _journalEntryPostingService.PerformDoubleEntry(journal, membershipClassAlternateChannelDTO.SavingsProductChartOfAccountId, mobileToBankRequest.MobileToBankTerminalChartOfAccountId, customerAccountDTO, customerAccountDTO, null, null);
                                        journals.Add(journal);
                                        // result is assigned only inside this callback: it needs
                                        // at least one row saved and the payment marked Posted
                                        // with a change committed.
                                        _journalEntryPostingService.BulkSave(serviceHeader, cb =>
                                        {
                                            if (cb.RowCount > 0)
                                            {
                                                using (var dbContextScope = _dbContextScopeFactory.Create())
                                                {
                                                    var matched = _mobileToBankRequestRepository.Get(mobileToBankRequest.Id, serviceHeader);
                                                    if (matched != null)
                                                    {
                                                        matched.Status = (byte)Infrastructure.Crosscutting.Framework.Utils.MobileToBankRequestStatus.Posted;
                                                    }
                                                    result = (dbContextScope.SaveChanges(serviceHeader) > 0);
                                                }
                                            }
                                        }, journals);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        #region Helpers
        /// <summary>
        /// VerifyAlternateChannelActivationRequestAutomatically
        /// </summary>
        /// <param name="alternateChannelActivationRequestId"></param>
        /// <param name="serviceHeader"></param>
        private void VerifyAlternateChannelActivationRequestAutomatically(Guid alternateChannelActivationRequestId, ServiceHeader serviceHeader)
        {
            // The request is reloaded through FindAlternateChannelActivationRequest, so
            // OverallScore has been computed before it is compared below.
            var alternateChannelActivationRequestDTO = FindAlternateChannelActivationRequest(alternateChannelActivationRequestId, serviceHeader);
            if (alternateChannelActivationRequestDTO != null)
            {
                var kycDataSetsIsAvailable = false;
                // KYC availability depends on the bypass flags. Both flags set means no evidence
                // is needed. Only Iprs bypassed means the payment payload must be Verified, and
                // only Mpesa bypassed means the population register payload must be Verified. With
                // neither bypassed, both payloads must be Verified.
                if (alternateChannelActivationRequestDTO.BypassIprsKYCValidation && alternateChannelActivationRequestDTO.BypassMpesaKYCValidation)
                {
                    kycDataSetsIsAvailable = true;
                }
                else if (alternateChannelActivationRequestDTO.BypassIprsKYCValidation || alternateChannelActivationRequestDTO.BypassMpesaKYCValidation)
                {
                    // Example: Iprs is bypassed and no payment has been matched yet, so nothing
                    // happens. Once SyncMobileToBankRequest marks the payment payload Verified, it
                    // calls here again and verification goes ahead.
                    if (alternateChannelActivationRequestDTO.BypassIprsKYCValidation && alternateChannelActivationRequestDTO.ConsumerToBusinessPayloadStatus == (byte)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestConsumerToBusinessPayloadStatus.Verified)
                    {
                        kycDataSetsIsAvailable = true;
                    }
                    else if (alternateChannelActivationRequestDTO.BypassMpesaKYCValidation && alternateChannelActivationRequestDTO.PopulationRegisterPayloadStatus == (int)Infrastructure.Crosscutting.Framework.Utils.AdhocPopulationRegisterQueryStatusType.Verified)
                    {
                        kycDataSetsIsAvailable = true;
                    }
                }
                else if ((!alternateChannelActivationRequestDTO.BypassIprsKYCValidation && !alternateChannelActivationRequestDTO.BypassMpesaKYCValidation) 
                    && alternateChannelActivationRequestDTO.PopulationRegisterPayloadStatus == (int)Infrastructure.Crosscutting.Framework.Utils.AdhocPopulationRegisterQueryStatusType.Verified 
                    && alternateChannelActivationRequestDTO.ConsumerToBusinessPayloadStatus == (byte)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestConsumerToBusinessPayloadStatus.Verified)
                {
                    kycDataSetsIsAvailable = true;
                }
                // When the evidence is incomplete, the method returns without changing anything
                // and dispatches nothing.
                if (kycDataSetsIsAvailable)
                {
                    try
                    {
                        #region Do verification
                        using (var dbContextScope = _dbContextScopeFactory.Create())
                        {
                            var matched = _alternateChannelActivationRequestRepository.Get(alternateChannelActivationRequestDTO.Id, serviceHeader);
                            if (matched != null)
                            {
                                // A score at or above the class threshold approves automatically,
                                // and anything below rejects automatically. With a threshold of
                                // 80, a score of 80 gives ApprovedAuto and 79.5 gives
                                // RejectedAuto.
                                if(alternateChannelActivationRequestDTO.OverallScore >= alternateChannelActivationRequestDTO.CustomerMembershipClassKYCScoreThreshold)
                                {
                                    matched.Status = (byte)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestStatusType.ApprovedAuto;
                                }
                                else
                                {
                                    matched.Status = (byte)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestStatusType.RejectedAuto;
                                }
                                
                                // The decision is copied onto the DTO because the background task
                                // in the finally block reads Status from it.
                                alternateChannelActivationRequestDTO.Status = matched.Status;
                                dbContextScope.SaveChanges(serviceHeader);
                            }
                        }
                        #endregion
                    }
                    finally
                    {
                        // Placing the dispatch in finally makes it run even if the verification
                        // block throws; that exception still propagates to the caller afterwards.
                        Task.Run(() =>
                        {
                            // IPNStatus and IPNEnabled here are the values read when the request
                            // was reloaded at the start of this method.
                            if (alternateChannelActivationRequestDTO.ActivationRequestPayloadOrigin == (int)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestOrigin.BankToMobile && alternateChannelActivationRequestDTO.IPNEnabled && alternateChannelActivationRequestDTO.IPNStatus == (byte)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestIPNStatus.Pending)
                            {
                                _brokerService.ProcessBankToMobileAlternateChannelActivationRequests(Infrastructure.Crosscutting.Framework.Utils.DMLCommand.Update, serviceHeader, alternateChannelActivationRequestDTO);
                            }
                            // Only an automatic approval is finalized here; a RejectedAuto request
                            // waits for a manual decision.
                            if (alternateChannelActivationRequestDTO.Status == (int)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestStatusType.ApprovedAuto)
                            {
                                FinalizeAlternateChannelActivationRequest(alternateChannelActivationRequestDTO, serviceHeader);
                            }
                        }).ContinueWith(t =>
                        {
                            if (t.IsFaulted)
                            {
                                _logger.LogError(t.Exception.GetFullMessage());
                            }
                        });
                    }                   
                }
            }
        }

        /// <summary>
        /// FinalizeAlternateChannelActivationRequest
        /// </summary>
        /// <param name="alternateChannelActivationRequestDTO"></param>
        /// <param name="serviceHeader"></param>
        private void FinalizeAlternateChannelActivationRequest(AlternateChannelActivationRequestDTO alternateChannelActivationRequestDTO, ServiceHeader serviceHeader)
        {
            // Only approved requests are finalized. Each missing prerequisite below stores an
            // Exception status with its message and stops, so a failure is recorded on the request
            // rather than thrown.
            if (alternateChannelActivationRequestDTO != null && alternateChannelActivationRequestDTO.Status.In((int)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestStatusType.ApprovedAuto, (int)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestStatusType.ApprovedManual))
            {
                #region Branch must be available
                if (alternateChannelActivationRequestDTO.CustomerBranchId == null || alternateChannelActivationRequestDTO.CustomerBranchId == Guid.Empty)
                {
                    MarkAlternateChannelActivationRequestExceptionRaised(alternateChannelActivationRequestDTO.Id, "Customer Branch Id is NULL", serviceHeader);
                    return;
                }
                #endregion
                #region CustomerMembershipClassId must be available
                if (alternateChannelActivationRequestDTO.CustomerMembershipClassId == null || alternateChannelActivationRequestDTO.CustomerMembershipClassId == Guid.Empty)
                {
                    MarkAlternateChannelActivationRequestExceptionRaised(alternateChannelActivationRequestDTO.Id, "Customer Membership Class Id is NULL", serviceHeader);
                    return;
                }
                #endregion
                var membershipClassAlternateChannelDTO = _membershipClassAppService.FindMembershipClassAlternateChannel((Guid)alternateChannelActivationRequestDTO.CustomerMembershipClassId, alternateChannelActivationRequestDTO.AlternateChannelType, serviceHeader);
                #region MembershipClassAlternateChannelDTO must be available
                if (membershipClassAlternateChannelDTO == null || membershipClassAlternateChannelDTO?.MembershipClassPrincipalSavingsProductId == null)
                {
                    MarkAlternateChannelActivationRequestExceptionRaised(alternateChannelActivationRequestDTO.Id, "Membership Class Alternate Channel is NULL", serviceHeader);
                    return;
                }
                #endregion
                //at this point, we can use the membershipClassAlternateChannelDTO object from here on
                #region Create alternate channel
                var allow = true;
                //determine the cardnumber
                var cardNumber = string.Empty;
                // The channel's card number depends on the channel type. Mobile banking, and any
                // other type, uses the customer's mobile line with every "+" removed and the ends
                // trimmed, so " +123456 " becomes "123456". E-statement uses the activation
                // payload's identity number.
                switch ((Infrastructure.Crosscutting.Framework.Utils.AlternateChannelType)alternateChannelActivationRequestDTO.AlternateChannelType)
                {
                    case Infrastructure.Crosscutting.Framework.Utils.AlternateChannelType.MobileBankingChannel:
                        cardNumber = (alternateChannelActivationRequestDTO.CustomerAddressMobileLine ?? "").Replace("+", string.Empty).Trim();
                        break;
                    case Infrastructure.Crosscutting.Framework.Utils.AlternateChannelType.EstatementChannel:
                        cardNumber = (alternateChannelActivationRequestDTO.ActivationRequestPayloadIdentityNumber ?? "").Trim();
                        break;
                    default:
                        cardNumber = (alternateChannelActivationRequestDTO.CustomerAddressMobileLine ?? "").Replace("+", string.Empty).Trim();
                        break;
                }
                AlternateChannelDTO existingAlternateChannelDTO = null;
                // Reuse rule: no existing channel with this card number and type means a new one
                // is created. Exactly one that belongs to this customer is reused. One that
                // belongs to another customer, or several, stops finalization with an "EXISTS"
                // exception message.
                var existingAlternateChannelDTOCollection = FindAlternateChannelsByCardNumberAndCardType(cardNumber, alternateChannelActivationRequestDTO.AlternateChannelType, serviceHeader);
                if (existingAlternateChannelDTOCollection != null && existingAlternateChannelDTOCollection.Any())
                {
                    //checking whether the nummber has been recycled
                    if (existingAlternateChannelDTOCollection.Count == 1)
                    {
                        existingAlternateChannelDTO = existingAlternateChannelDTOCollection.FirstOrDefault();
                        if (existingAlternateChannelDTO != null)
                        {
                            allow = existingAlternateChannelDTO.CustomerAccountCustomerId == alternateChannelActivationRequestDTO.CustomerId;
                        }
                        else
                        {
                            allow = false;
                        }
                    }
                    else
                    {
                        allow = false;
                    }
                }
                if (allow)
                {
                    // customerAccountId stays null if the lookup finds nothing usable or the new
                    // account cannot be created; the finally block turns that into an Exception
                    // status.
                    Guid? customerAccountId = null;
                    try
                    {
                        //create customer account id
                        if (existingAlternateChannelDTO != null)
                        {
                            // A reused channel keeps the account it is already bound to, and no
                            // new channel is created for it.
                            customerAccountId = existingAlternateChannelDTO.CustomerAccountId;
                        }
                        else
                        {
                            // Without a channel to reuse, the first account of the principal
                            // savings product is taken.
                            var customerAccountDTOCollection = _customerAccountAppService.FindCustomerAccountDTOsByCustomerIdAndCustomerAccountTypeTargetProductId(alternateChannelActivationRequestDTO.CustomerId, (Guid)membershipClassAlternateChannelDTO.MembershipClassPrincipalSavingsProductId, serviceHeader);
                            if (customerAccountDTOCollection != null && customerAccountDTOCollection.Any())
                            {
                                //pick the first one hence this verifes around accounts which are not multiple type
                                var customerAccountDTO = customerAccountDTOCollection.FirstOrDefault();
                                if (customerAccountDTO != null)
                                {
                                    customerAccountId = customerAccountDTO.Id;
                                }
                            }
                            else
                            {
                                //create this account automatically for the customer
                                var customerAccountDTO = new CustomerAccountDTO
                                {
                                    CustomerId = alternateChannelActivationRequestDTO.CustomerId,
                                    BranchId = ((Guid)alternateChannelActivationRequestDTO.CustomerBranchId),
                                    CustomerAccountTypeProductCode = (byte)Infrastructure.Crosscutting.Framework.Utils.CustomerAccountTypeProductCode.Savings,
                                    CustomerAccountTypeTargetProductId = (Guid)membershipClassAlternateChannelDTO.MembershipClassPrincipalSavingsProductId,
                                    CustomerAccountTypeTargetProductCode = membershipClassAlternateChannelDTO.MembershipClassPrincipalSavingsProductCode,
                                    CustomerAccountTypeTargetProductPermitMultipleCustomerAccounts = membershipClassAlternateChannelDTO.MembershipClassPrincipalSavingsProductPermitMultipleCustomerAccounts,
                                    Status = (byte)Infrastructure.Crosscutting.Framework.Utils.CustomerAccountStatus.Active,
                                    RecordStatus = (byte)Infrastructure.Crosscutting.Framework.Utils.RecordStatus.Approved
                                };
                                var customerAccount = _customerAccountAppService.AddNewCustomerAccount(customerAccountDTO, serviceHeader);
                                if (customerAccount != null)
                                {
                                    customerAccountId = customerAccount.Id;
                                }
                            }
                        }
                    }
                    finally
                    {
                        #region Customer Account Id cannot be null
                        // Because this runs in finally, an exception during the account lookup or
                        // creation still marks the request Exception before the exception
                        // continues upward.
                        if (customerAccountId == null || customerAccountId == Guid.Empty)
                        {
                            MarkAlternateChannelActivationRequestExceptionRaised(alternateChannelActivationRequestDTO.Id, "Customer Account Id is NULL", serviceHeader);
                        }
                        else
                        {
                            var saved = false;
                            // A reused channel counts as saved, so any linked payment is still
                            // posted for it.
                            if (existingAlternateChannelDTO != null)
                            {
                                saved = true;
                            }
                            else
                            {
                                using (var dbContextScope = _dbContextScopeFactory.Create())
                                {
                                    var startDate = DateTime.Today;
                                    // The validity window runs from today plus ValidityPeriod
                                    // days: a ValidityPeriod of 30 ends the channel 30 days after
                                    // today.
                                    var endDate = startDate.AddDays(membershipClassAlternateChannelDTO.ValidityPeriod);
                                    // The new channel is bound to the resolved account and card
                                    // number and takes the class's daily limit.
                                    var proposed = AlternateChannelFactory.CreateAlternateChannel((Guid)customerAccountId, alternateChannelActivationRequestDTO.AlternateChannelType, cardNumber, startDate, endDate, membershipClassAlternateChannelDTO.DailyLimit, null);
                                    proposed.RecordStatus = (byte)Infrastructure.Crosscutting.Framework.Utils.RecordStatus.Approved;
                                    // The activation payload's transaction code is kept as the
                                    // channel's remarks.
                                    proposed.Remarks = alternateChannelActivationRequestDTO.ActivationRequestPayloadTransactionCode;
                                    if (membershipClassAlternateChannelDTO.AutoLock)
                                    {
                                        // Classes with AutoLock create the channel already locked.
                                        proposed.Lock();
                                    }
                                    _alternateChannelRepository.Add(proposed, serviceHeader);
                                    // Posting follows only if the insert changed at least one row.
                                    saved = (dbContextScope.SaveChanges(serviceHeader) > 0);
                                }
                            }
                            if (saved)
                            {
                                // A minimal account DTO holding just Id and CustomerId is enough
                                // for the journal posting.
                                PostMobileToBankRequest(alternateChannelActivationRequestDTO, membershipClassAlternateChannelDTO, new CustomerAccountDTO { Id = (Guid)customerAccountId, CustomerId = alternateChannelActivationRequestDTO.CustomerId }, serviceHeader);
                            }
                        }
                        #endregion
                    }
                }
                else
                {
                    // The message names the channel type description and the card number that is
                    // already taken.
                    MarkAlternateChannelActivationRequestExceptionRaised(alternateChannelActivationRequestDTO.Id, alternateChannelActivationRequestDTO.AlternateChannelTypeDescription + " channel with primary account number " + cardNumber + " EXISTS", serviceHeader);
                }
                #endregion
            }
        }

        /// <summary>
        /// AddNewAdhocPopulationRegisterQuery
        /// </summary>
        /// <param name="adhocPopulationRegisterQueryDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        private AdhocPopulationRegisterQueryDTO AddNewAdhocPopulationRegisterQuery(AdhocPopulationRegisterQueryDTO adhocPopulationRegisterQueryDTO, ServiceHeader serviceHeader)
        {
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // The query keeps the branch and the activation request Id, so a later response
                // can be tied back to the request.
                var proposed = AdhocPopulationRegisterQueryFactory.CreateAdhocPopulationRegisterQuery(adhocPopulationRegisterQueryDTO.BranchId, (Guid?)adhocPopulationRegisterQueryDTO.AlternateChannelActivationRequestId, (int)adhocPopulationRegisterQueryDTO.Origin, (int)adhocPopulationRegisterQueryDTO.IdentityType, adhocPopulationRegisterQueryDTO.IdentityNumber, adhocPopulationRegisterQueryDTO.IdentitySerialNumber, adhocPopulationRegisterQueryDTO.Remarks);
                //schedule
                proposed.Status = (byte)Infrastructure.Crosscutting.Framework.Utils.AdhocPopulationRegisterQueryStatusType.Scheduled;
                // Four new sequential Guids are reserved up front for the photo, passport photo,
                // signature and fingerprint images.
                proposed.PhotoImageId = IdentityGenerator.NewSequentialGuid();
                proposed.PhotoFromPassportImageId = IdentityGenerator.NewSequentialGuid();
                proposed.SignatureImageId = IdentityGenerator.NewSequentialGuid();
                proposed.FingerprintImageId = IdentityGenerator.NewSequentialGuid();
                _adhocPopulationRegisterQueryRepository.Add(proposed, serviceHeader);
                dbContextScope.SaveChanges(serviceHeader);
                // The saved entity is projected and returned, replacing the input, so the caller
                // gets the stored Id it hands to the broker.
                adhocPopulationRegisterQueryDTO = proposed.ProjectedAs<AdhocPopulationRegisterQueryDTO>();
            }
            return adhocPopulationRegisterQueryDTO;
        }

        /// <summary>
        /// MarkAlternateChannelActivationRequestExceptionRaised
        /// </summary>
        /// <param name="alternateChannelActivationRequestId"></param>
        /// <param name="exceptionMessage"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        private bool MarkAlternateChannelActivationRequestExceptionRaised(Guid alternateChannelActivationRequestId, string exceptionMessage, ServiceHeader serviceHeader)
        {
            var result = false;
            // An empty Id returns false without opening a scope.
            if (alternateChannelActivationRequestId == Guid.Empty)
                return result;
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var matched = _alternateChannelActivationRequestRepository.Get(alternateChannelActivationRequestId, serviceHeader);
                if (matched != null)
                {
                    // Exception status plus a message is how finalization records a prerequisite
                    // it could not meet.
                    matched.Status = (byte)Infrastructure.Crosscutting.Framework.Utils.AlternateChannelActivationRequestStatusType.Exception;
                    matched.ExceptionMessage = exceptionMessage;
                    // The result needs at least one changed row; the callers in this class ignore
                    // it.
                    result = (dbContextScope.SaveChanges(serviceHeader) > 0);
                }
            }
            return result;
        }

        /// <summary>
        /// FindAlternateChannelsByCardNumberAndCardType
        /// </summary>
        /// <param name="cardNumber"></param>
        /// <param name="cardType"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        private List<AlternateChannelDTO> FindAlternateChannelsByCardNumberAndCardType(string cardNumber, int cardType, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // All channels with this card number and type are returned, whichever customer
                // owns them; the caller decides about reuse from their count and owner.
                ISpecification<AlternateChannel> specification = AlternateChannelSpecifications.AlternateChannelWithCardNumberAndType(cardNumber, cardType);
                var matchedCollection = _alternateChannelRepository.AllMatching(specification, serviceHeader);
                if (matchedCollection != null && matchedCollection.Any())
                {
                    return matchedCollection.ProjectedAsCollection<AlternateChannelDTO>();
                }
                // No match returns null, which finalization reads as a free card number.
                return null;
            }
        }

        /// <summary>
        /// PostMobileToBankRequest
        /// </summary>
        /// <param name="alternateChannelActivationRequestDTO"></param>
        /// <param name="membershipClassAlternateChannelDTO"></param>
        /// <param name="customerAccountDTO"></param>
        /// <param name="serviceHeader"></param>
        private void PostMobileToBankRequest(AlternateChannelActivationRequestDTO alternateChannelActivationRequestDTO, MembershipClassAlternateChannelDTO membershipClassAlternateChannelDTO, CustomerAccountDTO customerAccountDTO, ServiceHeader serviceHeader)
        {
            // Posting happens only for requests whose payment payload carries an origin
            // identifier, which SyncMobileToBankRequest sets to the payment's Id.
            if (alternateChannelActivationRequestDTO?.ConsumerToBusinessPayloadOriginIdentifier != null)
            {
                var mobileToBankRequest = FindMobileToBankRequest((Guid)alternateChannelActivationRequestDTO.ConsumerToBusinessPayloadOriginIdentifier, serviceHeader);
                // The payment must name a terminal chart of account, and a cached posting period
                // must exist; otherwise nothing is posted and nothing is recorded.
                if (mobileToBankRequest != null && mobileToBankRequest.MobileToBankTerminalChartOfAccountId != Guid.Empty)
                {
                    //get the current posting period
                    var postingPeriodDTO = _postingPeriodAppService.FindCachedCurrentPostingPeriod(serviceHeader);
                    if (postingPeriodDTO != null)
                    {
                        var journals = new List<Journal>();
                        var narration = Infrastructure.Crosscutting.Framework.Utils.EnumHelper.GetDescription(Infrastructure.Crosscutting.Framework.Utils.SystemTransactionCode.ProcessMobileToBankTransaction) + " - " + mobileToBankRequest.SenderTypeDescription;
                        var drCr = mobileToBankRequest.MSISDN + " - " + mobileToBankRequest.KYCInfo;
                        var tillNumber = mobileToBankRequest.TransID;
                        // The journal has the same shape as in
                        // PostAlternateChannelActivationMobileToBankRequest. The cast of
                        // CustomerBranchId is safe here because finalization has already rejected
                        // a missing branch.
                        var journal = JournalFactory.CreateJournal(null, postingPeriodDTO.Id, (Guid)alternateChannelActivationRequestDTO.CustomerBranchId, mobileToBankRequest.Id, mobileToBankRequest.TransAmount, narration, drCr, tillNumber, 39321, (int)Infrastructure.Crosscutting.Framework.Utils.SystemTransactionCode.ProcessMobileToBankTransaction, null, serviceHeader, 0, false); //39321 == Posting MOBILE TO BANK REQUEST
                        // The savings product chart of account is credited and the terminal chart
                        // of account debited, against the account the channel was bound to.
                        _journalEntryPostingService.PerformDoubleEntry(journal, membershipClassAlternateChannelDTO.SavingsProductChartOfAccountId, mobileToBankRequest.MobileToBankTerminalChartOfAccountId, customerAccountDTO, customerAccountDTO, null, null);
                        journals.Add(journal);
                        _journalEntryPostingService.BulkSave(serviceHeader, cb =>
                        {
                            // The payment is marked Posted only when the bulk save reports rows;
                            // the outcome of this status save is not passed back to the caller.
                            if (cb.RowCount > 0)
                            {
                                using (var dbContextScope = _dbContextScopeFactory.Create())
                                {
                                    var matched = _mobileToBankRequestRepository.Get(mobileToBankRequest.Id, serviceHeader);
                                    if (matched != null)
                                    {
                                        matched.Status = (byte) Infrastructure.Crosscutting.Framework.Utils.MobileToBankRequestStatus.Posted;
                                    }
                                    dbContextScope.SaveChanges(serviceHeader);
                                }
                            }
                        }, journals);
                    }
                }
            }
        }

        /// <summary>
        /// FindMobileToBankRequest
        /// </summary>
        /// <param name="mobileToBankRequestId"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        private MobileToBankRequestDTO FindMobileToBankRequest(Guid mobileToBankRequestId, ServiceHeader serviceHeader)
        {
            // An empty Id returns null without opening a scope.
            if (mobileToBankRequestId == Guid.Empty)
            {
                return null;
            }
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var matched = _mobileToBankRequestRepository.Get(mobileToBankRequestId, serviceHeader);
                if (matched != null)
                {
                    // The projection returned here supplies TransID, MSISDN, KYCInfo, amount,
                    // sender type and terminal account to both posting paths.
                    var proj = matched.ProjectedAs<MobileToBankRequestDTO>();
                    return proj;
                }
                return null;
            }
        }
        #endregion
    }
}
