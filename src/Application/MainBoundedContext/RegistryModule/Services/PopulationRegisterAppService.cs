/*
 * Manages population register lookups through a status lifecycle kept on each record, with regular
 * queries tied to a customer and ad hoc queries tied to a related request and an origin. A new
 * query is validated and stored as Queued. Authorization then moves it to Retrieved or Discarded,
 * and an authorized query is handed to the broker for a wallet charge. A successful wallet reply
 * marks it Charged and hands it to the broker again, a synced register reply marks it Queried, and
 * a re-query sends a Queried record back to Charged. Each operation opens its own database context
 * scope, writes are committed by saving that scope, and broker calls are made only after the scope
 * is disposed.
 */
using Domain.MainBoundedContext.RegistryModule.Aggregates.AdhocPopulationRegisterQueryAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.PopulationRegisterQueryAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.Services;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.Seedwork;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.AlternateChannelsModule.Services;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    /// <summary>
    /// Holds no mutable state of its own: every field is a read-only collaborator set once in the
    /// constructor.
    /// </summary>
    public class PopulationRegisterAppService : IPopulationRegisterAppService
    {
        #region Private Fields

        /// <summary>
        /// Each method opens a fresh scope with DbContextScopeOption.None. Methods that write use
        /// Create and lookups use CreateReadOnly. Repository changes are committed by calling
        /// SaveChanges on the scope rather than on the repository, so a write method that returns
        /// before that call persists nothing.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;

        /// <summary>
        /// Repository for regular queries. Add and Get here only stage work, which the surrounding
        /// scope commits.
        /// </summary>
        private readonly IRepository<PopulationRegisterQuery> _populationRegisterQueryRepository;
        /// <summary>
        /// Repository for ad hoc queries, used by the ad hoc half of the class in the same way as
        /// the regular repository.
        /// </summary>
        private readonly IRepository<AdhocPopulationRegisterQuery> _adhocPopulationRegisterQueryRepository;
        /// <summary>
        /// Called only from the background task in SyncAdhocPopulationRegisterQueryResponse, for ad
        /// hoc queries whose origin is an alternate channel activation.
        /// </summary>
        private readonly IAlternateChannelActivationRequestAppService _alternateChannelActivationRequestAppService;
        /// <summary>
        /// Called only from that same background task, for ad hoc queries whose origin is an
        /// enrollment request.
        /// </summary>
        private readonly IEnrollmentRequestAppService _enrollmentRequestAppService;
        /// <summary>
        /// Receives follow-up work after a commit: a charge wallet request when a query is
        /// authorized, and query processing once the wallet charge succeeds.
        /// </summary>
        private readonly IBrokerService _brokerService;
        #endregion
        #region Constructor

        /// <summary>
        /// Every dependency is checked for null before any field is assigned. A missing one throws
        /// ArgumentNullException naming the parameter, so no partly built service is ever returned.
        /// </summary>
        public PopulationRegisterAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<PopulationRegisterQuery> populationRegisterQueryRepository, IRepository<AdhocPopulationRegisterQuery> adhocPopulationRegisterQueryRepository, IAlternateChannelActivationRequestAppService alternateChannelActivationRequestAppService, IEnrollmentRequestAppService enrollmentRequestAppService, IBrokerService brokerService)
        {
            if (dbContextScopeFactory == null)
            {
                throw new ArgumentNullException("dbContextScopeFactory");
            }
            if (populationRegisterQueryRepository == null)
            {
                throw new ArgumentNullException("populationRegisterQueryRepository");
            }
            if (adhocPopulationRegisterQueryRepository == null)
            {
                throw new ArgumentNullException("adhocPopulationRegisterQueryRepository");
            }
            if (alternateChannelActivationRequestAppService == null)
            {
                throw new ArgumentNullException("alternateChannelActivationRequestAppService");
            }
            if (enrollmentRequestAppService == null)
            {
                throw new ArgumentNullException("enrollmentRequestAppService");
            }
            if (brokerService == null)
            {
                throw new ArgumentNullException("brokerService");
            }

            this._dbContextScopeFactory = dbContextScopeFactory;

            this._populationRegisterQueryRepository = populationRegisterQueryRepository;
            this._adhocPopulationRegisterQueryRepository = adhocPopulationRegisterQueryRepository;
            this._alternateChannelActivationRequestAppService = alternateChannelActivationRequestAppService;
            this._enrollmentRequestAppService = enrollmentRequestAppService;
            this._brokerService = brokerService;
        }
        #endregion

        /// <summary>
        /// Validation runs on a binding model projected from the DTO before any scope is opened, so
        /// invalid input throws without touching the database. The returned DTO is a fresh
        /// projection of the saved entity, so it carries the status and image ids set here rather
        /// than the caller's values.
        /// </summary>
        public PopulationRegisterQueryDTO AddNewPopulationRegisterQuery(PopulationRegisterQueryDTO populationRegisterQueryDTO, ServiceHeader serviceHeader)
        {
            var populationRegisterQueryBindingModel = populationRegisterQueryDTO.ProjectedAs<PopulationRegisterQueryBindingModel>();
            populationRegisterQueryBindingModel.ValidateAll();
            if (populationRegisterQueryBindingModel.HasErrors)
            {
                // With two failing rules, the exception message is the two error texts joined by
                // Environment.NewLine, one per line.
                throw new InvalidOperationException(String.Join(Environment.NewLine, populationRegisterQueryBindingModel.ErrorMessages));
            }

            using (var detectContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.None))
            {
                // The factory receives only the branch, customer, identity type, identity number,
                // serial and remarks from the DTO. Any status or image ids the caller sent are
                // ignored and set below.
                var populationRegisterQuery = PopulationRegisterQueryFactory.CreatePopulationRegisterQuery(populationRegisterQueryDTO.BranchId, populationRegisterQueryDTO.CustomerId, (int)populationRegisterQueryDTO.IdentityType, populationRegisterQueryDTO.IdentityNumber, populationRegisterQueryDTO.IdentitySerialNumber, populationRegisterQueryDTO.Remarks);

                // Every new query starts Queued, which is the only status
                // AuthorizePopulationRegisterQuery will accept.
                populationRegisterQuery.Status = (int)PopulationRegisterQueryStatus.Queued;
                // Four new sequential GUIDs become the photo, passport photo, signature and
                // fingerprint image ids, so each record gets its own four ids at creation.
                populationRegisterQuery.PhotoImageId = IdentityGenerator.NewSequentialGuid();
                populationRegisterQuery.PhotoFromPassportImageId = IdentityGenerator.NewSequentialGuid();
                populationRegisterQuery.SignatureImageId = IdentityGenerator.NewSequentialGuid();
                populationRegisterQuery.FingerprintImageId = IdentityGenerator.NewSequentialGuid();
                               
                this._populationRegisterQueryRepository.Add(populationRegisterQuery, serviceHeader);
                // The count returned by the save is ignored here, and the DTO is projected
                // whatever that count is.
                detectContextScope.SaveChanges(serviceHeader);
                
                populationRegisterQueryDTO = populationRegisterQuery.ProjectedAs<PopulationRegisterQueryDTO>();
            }

            return populationRegisterQueryDTO;
        }

        /// <summary>
        /// Returns false without opening a scope when the DTO is null or the option is not a
        /// defined PopulationRegisterQueryAuthOption value; that check also keeps the later cast to
        /// the enum valid. The stored record must still be Queued, so a second call for the same
        /// query finds Retrieved or Discarded and returns false.
        /// </summary>
        public bool AuthorizePopulationRegisterQuery(PopulationRegisterQueryDTO populationRegisterQueryDTO, int populationRegisterQueryAuthOption, ServiceHeader serviceHeader)
        {
            bool result = false;
            if (populationRegisterQueryDTO != null && Enum.IsDefined(typeof(PopulationRegisterQueryAuthOption), populationRegisterQueryAuthOption))
            {
                using (var detectContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.None))
                {
                    var populationRegisterQuery = _populationRegisterQueryRepository.Get(populationRegisterQueryDTO.Id, serviceHeader);
                    // The status is read from the stored record rather than from the DTO, so a DTO
                    // holding an older status cannot get past the Queued check.
                    if (populationRegisterQuery != null && populationRegisterQuery.Status == (byte)PopulationRegisterQueryStatus.Queued)
                    {
                        // Authorize and Reject set the same three audit fields and differ only in
                        // the target status: Retrieved on approval, Discarded on rejection.
                        // AuthorizedDate uses local server time from DateTime.Now.
                        switch ((PopulationRegisterQueryAuthOption)populationRegisterQueryAuthOption)
                        {
                            case PopulationRegisterQueryAuthOption.Authorize:
                                populationRegisterQuery.Status = (byte)PopulationRegisterQueryStatus.Retrieved;
                                populationRegisterQuery.AuthorizationRemarks = populationRegisterQueryDTO.AuthorizationRemarks;
                                populationRegisterQuery.AuthorizedBy = serviceHeader.ApplicationUserName;
                                populationRegisterQuery.AuthorizedDate = DateTime.Now;
                                break;
                            case PopulationRegisterQueryAuthOption.Reject:
                                populationRegisterQuery.Status = (byte)PopulationRegisterQueryStatus.Discarded;
                                populationRegisterQuery.AuthorizationRemarks = populationRegisterQueryDTO.AuthorizationRemarks;
                                populationRegisterQuery.AuthorizedBy = serviceHeader.ApplicationUserName;
                                populationRegisterQuery.AuthorizedDate = DateTime.Now;
                                break;
                        }

                        // Any non-negative count counts as success, including zero, so result is
                        // true whenever the save returns normally.
                        result = detectContextScope.SaveChanges(serviceHeader) >= 0;
                    }
                }

                // The charge request goes to the broker only for Authorize, and only after the
                // scope has been disposed. A rejection, an undefined option or a record that was
                // not Queued never triggers a charge. The id sent is the DTO's id, which is the
                // one the record was loaded by.
                if(result && populationRegisterQueryAuthOption == (int)PopulationRegisterQueryAuthOption.Authorize)
                {
                    this._brokerService.ProcessChargeWalletRequests(DMLCommand.Create, (int)ChargeWalletCategory.PopulationRegisterQuery, serviceHeader, populationRegisterQueryDTO.Id);
                }
            }

            return result;
        }
        
        /// <summary>
        /// Writes the register's reply onto the record and sets it to Queried whatever status it
        /// had before; this method has no status precondition. Every listed field is overwritten,
        /// so a null in the DTO clears the stored value. Returns false for a null DTO or an unknown
        /// id.
        /// </summary>
        public bool SyncPopulationRegisterQueryResponse(PopulationRegisterQueryDTO populationRegisterQueryDTO, ServiceHeader serviceHeader)
        {
            bool result = false;
            if (populationRegisterQueryDTO != null)
            {
                using (var detectContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.None))
                {
                    var populationRegisterQuery = _populationRegisterQueryRepository.Get(populationRegisterQueryDTO.Id, serviceHeader);
                    if (populationRegisterQuery != null)
                    {
                        populationRegisterQuery.Status = (byte)PopulationRegisterQueryStatus.Queried;

                        populationRegisterQuery.IDNumber = populationRegisterQueryDTO.IDNumber;
                        populationRegisterQuery.SerialNumber = populationRegisterQueryDTO.SerialNumber;
                        populationRegisterQuery.Gender = populationRegisterQueryDTO.Gender;
                        populationRegisterQuery.FirstName = populationRegisterQueryDTO.FirstName;
                        populationRegisterQuery.OtherName = populationRegisterQueryDTO.OtherName;
                        populationRegisterQuery.Surname = populationRegisterQueryDTO.Surname;
                        populationRegisterQuery.Pin = populationRegisterQueryDTO.Pin;
                        populationRegisterQuery.Citizenship = populationRegisterQueryDTO.Citizenship;
                        populationRegisterQuery.Family = populationRegisterQueryDTO.Family;
                        populationRegisterQuery.Clan = populationRegisterQueryDTO.Clan;
                        populationRegisterQuery.EthnicGroup = populationRegisterQueryDTO.EthnicGroup;
                        populationRegisterQuery.Occupation = populationRegisterQueryDTO.Occupation;
                        populationRegisterQuery.PlaceOfBirth = populationRegisterQueryDTO.PlaceOfBirth;
                        populationRegisterQuery.PlaceOfDeath = populationRegisterQueryDTO.PlaceOfDeath;
                        populationRegisterQuery.PlaceOfLive = populationRegisterQueryDTO.PlaceOfLive;
                        populationRegisterQuery.RegOffice = populationRegisterQueryDTO.RegOffice;
                        populationRegisterQuery.DateOfBirth = populationRegisterQueryDTO.DateOfBirth;
                        populationRegisterQuery.DateOfBirthFromPassport = populationRegisterQueryDTO.DateOfBirthFromPassport;
                        populationRegisterQuery.DateOfDeath = populationRegisterQueryDTO.DateOfDeath;
                        populationRegisterQuery.DateOfIssue = populationRegisterQueryDTO.DateOfIssue;
                        populationRegisterQuery.DateOfExpiry = populationRegisterQueryDTO.DateOfExpiry;
                        // ErrorResponse is copied as given, so a reply that carries no error
                        // clears any earlier error stored on the record.
                        populationRegisterQuery.ErrorResponse = populationRegisterQueryDTO.ErrorResponse;
                      
                        result = detectContextScope.SaveChanges(serviceHeader) >= 0;
                    }
                }
            }

            return result;
        }
                
        /// <summary>
        /// Sends a Queried record back to Charged and clears its stored error. The guard reads
        /// ErrorResponse from the caller's DTO, not from the record, so the caller must pass a
        /// non-blank error text. A record in any other status is left unchanged.
        /// </summary>
        public bool ReQueryPopulationRegisterQuery(PopulationRegisterQueryDTO populationRegisterQueryDTO, ServiceHeader serviceHeader)
        {
            bool result = false;
            if (populationRegisterQueryDTO != null && !String.IsNullOrWhiteSpace(populationRegisterQueryDTO.ErrorResponse))
            {
                using (var detectContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.None))
                {
                    var populationRegisterQuery = _populationRegisterQueryRepository.Get(populationRegisterQueryDTO.Id, serviceHeader);
                    if (populationRegisterQuery != null && populationRegisterQuery.Status == (byte)PopulationRegisterQueryStatus.Queried)
                    {
                        // Charged is the same status
                        // UpdatePopulationRegisterQueryThirdPartyWalletResponseAsync sets after a
                        // successful charge, so the record returns to that point in the lifecycle.
                        populationRegisterQuery.Status = (byte)PopulationRegisterQueryStatus.Charged;
                        populationRegisterQuery.ErrorResponse = null;
                        // Unlike most updates here, success needs a save count above zero, so a
                        // save that writes nothing returns false.
                        result = detectContextScope.SaveChanges(serviceHeader) > 0;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Stores the raw third-party text on the record without changing its status. An unknown id
        /// is not an error: the save still runs with nothing staged, and the method returns true as
        /// long as the count is non-negative.
        /// </summary>
        public async Task<bool> UpdatePopulationRegisterQueryThirdPartyResponseAsync(Guid populationRegisterQueryId, string thirdPartyResponse, ServiceHeader serviceHeader)
        {
            using (var detectContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.None))
            {
                var populationRegisterQuery = await _populationRegisterQueryRepository.GetAsync(populationRegisterQueryId, serviceHeader);
                if (populationRegisterQuery != null)
                {
                    populationRegisterQuery.ThirdPartyResponse = thirdPartyResponse;
                }

                return (await detectContextScope.SaveChangesAsync(serviceHeader) >= 0);
            }
        }

        /// <summary>
        /// Records the wallet reply, and marks the query Charged only when status equals "success"
        /// ignoring case. status must not be null when the record exists, since Equals is called on
        /// it. For "SUCCESS" the record becomes Charged and the broker is asked to process it. For
        /// "failed" only the reply text is saved and no broker call is made.
        /// </summary>
        public async Task<bool> UpdatePopulationRegisterQueryThirdPartyWalletResponseAsync(Guid populationRegisterQueryId, string status, string thirdPartyWalletResponse, ServiceHeader serviceHeader)
        {
            bool result = false;
            bool proceed = false;
            using (var detectContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.None))
            {
                var populationRegisterQuery = await _populationRegisterQueryRepository.GetAsync(populationRegisterQueryId, serviceHeader);
                if (populationRegisterQuery != null)
                {
                    populationRegisterQuery.ThirdPartyWalletResponse = thirdPartyWalletResponse;
                    if (status.Equals("success", StringComparison.OrdinalIgnoreCase))
                    {
                        populationRegisterQuery.Status = (byte)PopulationRegisterQueryStatus.Charged;
                        proceed = true;
                    }
                }

                 // Any non-negative save count sets result true, even when the id was unknown and
                 // nothing was staged. In that case proceed stays false, so no broker call
                 // follows.
                 result = (await detectContextScope.SaveChangesAsync(serviceHeader) >= 0);
            }

            // proceed is only set inside the scope when the record was found and charged, and this
            // call runs after that scope has been disposed.
            if(result && proceed) //in-case of successful charge, proceed with notification...
            {
                this._brokerService.ProcessPopulationRegisterQueries(DMLCommand.Create, serviceHeader, populationRegisterQueryId);
            }

            return result;
        }

        /// <summary>
        /// Opens a read-only scope and returns the repository's projection of the record straight
        /// to a DTO, with no save.
        /// </summary>
        public PopulationRegisterQueryDTO FindPopulationRegisterQuery(Guid populationRegisterQueryId, ServiceHeader serviceHeader)
        {
            using (var detectContextScope = _dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.None))
            {
                return _populationRegisterQueryRepository.Get<PopulationRegisterQueryDTO>(populationRegisterQueryId, serviceHeader);
            }
        }

        /// <summary>
        /// The specification builds the status, date range, free text and filter conditions. This
        /// method only adds paging and a fixed sort on SequentialId, passing true as the
        /// repository's sort flag. pageIndex and pageSize go to the repository unchanged.
        /// </summary>
        public PageCollectionInfo<PopulationRegisterQueryDTO> FindPopulationRegisterQueries(int status, DateTime startDate, DateTime endDate, string text, int populationRegisterFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var detectContextScope = _dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.None))
            {
                var populationRegisterQueryFullTextSpec = PopulationRegisterQuerySpecifications.PopulationRegisterQueryFullText(status, startDate, endDate, text, populationRegisterFilter);
                var sort = new List<String> { "SequentialId" };

                return this._populationRegisterQueryRepository.AllMatchingPaged<PopulationRegisterQueryDTO>(populationRegisterQueryFullTextSpec, pageIndex, pageSize, sort, true, serviceHeader);
            }
        }

        /// <summary>
        /// Selects queries for third-party notification. The specification applies the text, filter
        /// and daysCap conditions. AllMatchingRandom takes a page size but no page index, so
        /// callers cannot step through pages; it receives the same SequentialId sort list and true
        /// flag as the paged search.
        /// </summary>
        public PageCollectionInfo<PopulationRegisterQueryDTO> FindThirdPartyNotifiablePopulationRegisterQueries(string text, int populationRegisterFilter, int pageSize, int daysCap, ServiceHeader serviceHeader)
        {
            using (var detectContextScope = _dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.None))
            {
                var populationRegisterQueryFullTextSpec = PopulationRegisterQuerySpecifications.ThirdPartyNotifiablePopulationRegisterQueries(text, populationRegisterFilter, daysCap);
                var sort = new List<String> { "SequentialId" };

                return this._populationRegisterQueryRepository.AllMatchingRandom<PopulationRegisterQueryDTO>(populationRegisterQueryFullTextSpec, pageSize, sort, true, serviceHeader);
            }
        }

        /// <summary>
        /// Follows the same flow as AddNewPopulationRegisterQuery, but the factory takes a related
        /// request id and an Origin value instead of a customer id. The Origin value is what
        /// SyncAdhocPopulationRegisterQueryResponse uses to choose which service to notify.
        /// Validation failures throw InvalidOperationException before any scope opens.
        /// </summary>
        public AdhocPopulationRegisterQueryDTO AddNewAdhocPopulationRegisterQuery(AdhocPopulationRegisterQueryDTO adhocPopulationRegisterQueryDTO, ServiceHeader serviceHeader)
        {
            var adhocPopulationRegisterQueryBindingModel = adhocPopulationRegisterQueryDTO.ProjectedAs<AdhocPopulationRegisterQueryBindingModel>();
            adhocPopulationRegisterQueryBindingModel.ValidateAll();
            if (adhocPopulationRegisterQueryBindingModel.HasErrors)
            {
                throw new InvalidOperationException(String.Join(Environment.NewLine, adhocPopulationRegisterQueryBindingModel.ErrorMessages));
            }

            using (var detectContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.None))
            {
                // AlternateChannelActivationRequestId is passed as given. When Origin is
                // EnrollmentRequest, this same property is the id later handed to the enrollment
                // request service.
                var adhocPopulationRegisterQuery = AdhocPopulationRegisterQueryFactory.CreateAdhocPopulationRegisterQuery(adhocPopulationRegisterQueryDTO.BranchId, adhocPopulationRegisterQueryDTO.AlternateChannelActivationRequestId, (int)adhocPopulationRegisterQueryDTO.Origin, (int)adhocPopulationRegisterQueryDTO.IdentityType, adhocPopulationRegisterQueryDTO.IdentityNumber, adhocPopulationRegisterQueryDTO.IdentitySerialNumber, adhocPopulationRegisterQueryDTO.Remarks);

                // As in the regular flow, the record starts Queued and gets four fresh image ids.
                adhocPopulationRegisterQuery.Status = (int)PopulationRegisterQueryStatus.Queued;
                adhocPopulationRegisterQuery.PhotoImageId = IdentityGenerator.NewSequentialGuid();
                adhocPopulationRegisterQuery.PhotoFromPassportImageId = IdentityGenerator.NewSequentialGuid();
                adhocPopulationRegisterQuery.SignatureImageId = IdentityGenerator.NewSequentialGuid();
                adhocPopulationRegisterQuery.FingerprintImageId = IdentityGenerator.NewSequentialGuid();

                this._adhocPopulationRegisterQueryRepository.Add(adhocPopulationRegisterQuery, serviceHeader);
                detectContextScope.SaveChanges(serviceHeader);

                adhocPopulationRegisterQueryDTO = adhocPopulationRegisterQuery.ProjectedAs<AdhocPopulationRegisterQueryDTO>();
            }

            return adhocPopulationRegisterQueryDTO;
        }

        /// <summary>
        /// Follows the same rules as AuthorizePopulationRegisterQuery, including the shared
        /// PopulationRegisterQueryAuthOption enum and the Queued precondition. The only difference
        /// is that an approved ad hoc query is charged under the AdhocPopulationRegisterQuery
        /// wallet category.
        /// </summary>
        public bool AuthorizeAdhocPopulationRegisterQuery(AdhocPopulationRegisterQueryDTO adhocPopulationRegisterQueryDTO, int populationRegisterQueryAuthOption, ServiceHeader serviceHeader)
        {
            bool result = false;
            if (adhocPopulationRegisterQueryDTO != null && Enum.IsDefined(typeof(PopulationRegisterQueryAuthOption), populationRegisterQueryAuthOption))
            {
                using (var detectContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.None))
                {
                    var adhocPopulationRegisterQuery = _adhocPopulationRegisterQueryRepository.Get(adhocPopulationRegisterQueryDTO.Id, serviceHeader);
                    if (adhocPopulationRegisterQuery != null && adhocPopulationRegisterQuery.Status == (byte)PopulationRegisterQueryStatus.Queued)
                    {
                        switch ((PopulationRegisterQueryAuthOption)populationRegisterQueryAuthOption)
                        {
                            case PopulationRegisterQueryAuthOption.Authorize:
                                adhocPopulationRegisterQuery.Status = (byte)PopulationRegisterQueryStatus.Retrieved;
                                adhocPopulationRegisterQuery.AuthorizationRemarks = adhocPopulationRegisterQueryDTO.AuthorizationRemarks;
                                adhocPopulationRegisterQuery.AuthorizedBy = serviceHeader.ApplicationUserName;
                                adhocPopulationRegisterQuery.AuthorizedDate = DateTime.Now;
                                break;
                            case PopulationRegisterQueryAuthOption.Reject:
                                adhocPopulationRegisterQuery.Status = (byte)PopulationRegisterQueryStatus.Discarded;
                                adhocPopulationRegisterQuery.AuthorizationRemarks = adhocPopulationRegisterQueryDTO.AuthorizationRemarks;
                                adhocPopulationRegisterQuery.AuthorizedBy = serviceHeader.ApplicationUserName;
                                adhocPopulationRegisterQuery.AuthorizedDate = DateTime.Now;
                                break;
                        }

                        result = detectContextScope.SaveChanges(serviceHeader) >= 0;
                    }
                }

                if (result && populationRegisterQueryAuthOption == (int)PopulationRegisterQueryAuthOption.Authorize)
                {
                    this._brokerService.ProcessChargeWalletRequests(DMLCommand.Create, (int)ChargeWalletCategory.AdhocPopulationRegisterQuery, serviceHeader, adhocPopulationRegisterQueryDTO.Id);
                }
            }

            return result;
        }

        /// <summary>
        /// Copies the same fields as SyncPopulationRegisterQueryResponse, then forwards the result
        /// to the requesting service only when the save succeeds. The forward runs on Task.Run and
        /// is not awaited, so the method returns before it finishes and exceptions inside it do not
        /// reach the caller.
        /// </summary>
        public bool SyncAdhocPopulationRegisterQueryResponse(AdhocPopulationRegisterQueryDTO adhocPopulationRegisterQueryDTO, ServiceHeader serviceHeader)
        {
            bool result = false;
            if (adhocPopulationRegisterQueryDTO != null)
            {
                using (var detectContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.None))
                {
                    var adhocPopulationRegisterQuery = _adhocPopulationRegisterQueryRepository.Get(adhocPopulationRegisterQueryDTO.Id, serviceHeader);
                    if (adhocPopulationRegisterQuery != null)
                    {
                        adhocPopulationRegisterQuery.Status = (byte)PopulationRegisterQueryStatus.Queried;

                        adhocPopulationRegisterQuery.IDNumber = adhocPopulationRegisterQueryDTO.IDNumber;
                        adhocPopulationRegisterQuery.SerialNumber = adhocPopulationRegisterQueryDTO.SerialNumber;
                        adhocPopulationRegisterQuery.Gender = adhocPopulationRegisterQueryDTO.Gender;
                        adhocPopulationRegisterQuery.FirstName = adhocPopulationRegisterQueryDTO.FirstName;
                        adhocPopulationRegisterQuery.OtherName = adhocPopulationRegisterQueryDTO.OtherName;
                        adhocPopulationRegisterQuery.Surname = adhocPopulationRegisterQueryDTO.Surname;
                        adhocPopulationRegisterQuery.Pin = adhocPopulationRegisterQueryDTO.Pin;
                        adhocPopulationRegisterQuery.Citizenship = adhocPopulationRegisterQueryDTO.Citizenship;
                        adhocPopulationRegisterQuery.Family = adhocPopulationRegisterQueryDTO.Family;
                        adhocPopulationRegisterQuery.Clan = adhocPopulationRegisterQueryDTO.Clan;
                        adhocPopulationRegisterQuery.EthnicGroup = adhocPopulationRegisterQueryDTO.EthnicGroup;
                        adhocPopulationRegisterQuery.Occupation = adhocPopulationRegisterQueryDTO.Occupation;
                        adhocPopulationRegisterQuery.PlaceOfBirth = adhocPopulationRegisterQueryDTO.PlaceOfBirth;
                        adhocPopulationRegisterQuery.PlaceOfDeath = adhocPopulationRegisterQueryDTO.PlaceOfDeath;
                        adhocPopulationRegisterQuery.PlaceOfLive = adhocPopulationRegisterQueryDTO.PlaceOfLive;
                        adhocPopulationRegisterQuery.RegOffice = adhocPopulationRegisterQueryDTO.RegOffice;
                        adhocPopulationRegisterQuery.DateOfBirth = adhocPopulationRegisterQueryDTO.DateOfBirth;
                        adhocPopulationRegisterQuery.DateOfBirthFromPassport = adhocPopulationRegisterQueryDTO.DateOfBirthFromPassport;
                        adhocPopulationRegisterQuery.DateOfDeath = adhocPopulationRegisterQueryDTO.DateOfDeath;
                        adhocPopulationRegisterQuery.DateOfIssue = adhocPopulationRegisterQueryDTO.DateOfIssue;
                        adhocPopulationRegisterQuery.DateOfExpiry = adhocPopulationRegisterQueryDTO.DateOfExpiry;
                        adhocPopulationRegisterQuery.ErrorResponse = adhocPopulationRegisterQueryDTO.ErrorResponse;

                        // The count must be greater than zero, unlike the regular sync, so a save
                        // that writes no rows returns false and skips the forwarding below.
                        result = detectContextScope.SaveChanges(serviceHeader) > 0;
                    }
                }

                if (result)
                {
                    // Routing reads Origin and the related id from the caller's DTO, not from the
                    // stored record. The closure captures the DTO and serviceHeader and uses them
                    // after this method has returned.
                    Task.Run(() =>
                    {
                        // For an alternate channel activation origin, the result is forwarded only
                        // when the related id is present and not Guid.Empty; a null or empty id
                        // skips the call without error.
                        if (adhocPopulationRegisterQueryDTO.Origin == (int)PopulationRegisterQueryOrigin.AlternateChannelActivation)
                        {
                            if (adhocPopulationRegisterQueryDTO.AlternateChannelActivationRequestId.HasValue)
                            {
                                if (adhocPopulationRegisterQueryDTO.AlternateChannelActivationRequestId.Value != Guid.Empty)
                                {
                                    this._alternateChannelActivationRequestAppService.SyncAdhocPopulationRegisterQueryResponse(adhocPopulationRegisterQueryDTO.AlternateChannelActivationRequestId.Value, adhocPopulationRegisterQueryDTO, serviceHeader);
                                }
                            }
                        }
                        // For an enrollment request origin, the same
                        // AlternateChannelActivationRequestId property is used as the enrollment
                        // request id, with the same null and Guid.Empty checks. An Origin matching
                        // neither value forwards nothing.
                        if (adhocPopulationRegisterQueryDTO.Origin == (int)PopulationRegisterQueryOrigin.EnrollmentRequest)
                        {
                            if (adhocPopulationRegisterQueryDTO.AlternateChannelActivationRequestId.HasValue)
                            {
                                if (adhocPopulationRegisterQueryDTO.AlternateChannelActivationRequestId.Value != Guid.Empty)
                                {
                                    this._enrollmentRequestAppService.SyncAdhocPopulationRegisterQueryResponse(adhocPopulationRegisterQueryDTO.AlternateChannelActivationRequestId.Value, adhocPopulationRegisterQueryDTO, serviceHeader);
                                }
                            }
                        }
                    });
                }
            }

            return result;
        }

        /// <summary>
        /// Follows the same rules as ReQueryPopulationRegisterQuery: the caller's DTO must carry a
        /// non-blank ErrorResponse, the stored record must be Queried, and a true result needs a
        /// save count above zero.
        /// </summary>
        public bool ReQueryAdhocPopulationRegisterQuery(AdhocPopulationRegisterQueryDTO adhocPopulationRegisterQueryDTO, ServiceHeader serviceHeader)
        {
            bool result = false;
            if (adhocPopulationRegisterQueryDTO != null && !String.IsNullOrWhiteSpace(adhocPopulationRegisterQueryDTO.ErrorResponse))
            {
                using (var detectContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.None))
                {
                    var adhocPopulationRegisterQuery = _adhocPopulationRegisterQueryRepository.Get(adhocPopulationRegisterQueryDTO.Id, serviceHeader);
                    if (adhocPopulationRegisterQuery != null && adhocPopulationRegisterQuery.Status == (byte)PopulationRegisterQueryStatus.Queried)
                    {
                        adhocPopulationRegisterQuery.Status = (byte)PopulationRegisterQueryStatus.Charged;
                        adhocPopulationRegisterQuery.ErrorResponse = null;
                        result = detectContextScope.SaveChanges(serviceHeader) > 0;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Works like the regular version: it saves the third-party text without a status change,
        /// and returns true for an unknown id as long as the save count is non-negative.
        /// </summary>
        public async Task<bool> UpdateAdhocPopulationRegisterQueryThirdPartyResponseAsync(Guid adhocPopulationRegisterQueryId, string thirdPartyResponse, ServiceHeader serviceHeader)
        {
            using (var detectContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.None))
            {
                var adhocPopulationRegisterQuery = await _adhocPopulationRegisterQueryRepository.GetAsync(adhocPopulationRegisterQueryId, serviceHeader);
                if (adhocPopulationRegisterQuery != null)
                {
                    adhocPopulationRegisterQuery.ThirdPartyResponse = thirdPartyResponse;
                }

                return (await detectContextScope.SaveChangesAsync(serviceHeader) >= 0);
            }
        }

        /// <summary>
        /// Works like the regular wallet handler. "success" in any letter case moves the record to
        /// Charged and, once the scope closes, asks the broker to process the ad hoc query; any
        /// other status only stores the reply. status must be non-null when the record is found.
        /// </summary>
        public async Task<bool> UpdateAdhocPopulationRegisterQueryThirdPartyWalletResponseAsync(Guid adhocPopulationRegisterQueryId, string status, string thirdPartyWalletResponse, ServiceHeader serviceHeader)
        {
            bool result = false;
            bool proceed = false;
            using (var detectContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.None))
            {
                var adhocPopulationRegisterQuery = await _adhocPopulationRegisterQueryRepository.GetAsync(adhocPopulationRegisterQueryId, serviceHeader);
                if (adhocPopulationRegisterQuery != null)
                {
                    adhocPopulationRegisterQuery.ThirdPartyWalletResponse = thirdPartyWalletResponse;
                    if (status.Equals("success", StringComparison.OrdinalIgnoreCase))
                    {
                        adhocPopulationRegisterQuery.Status = (byte)PopulationRegisterQueryStatus.Charged;
                        proceed = true;
                    }
                }

                result = (await detectContextScope.SaveChangesAsync(serviceHeader) >= 0);
            }

            if (result && proceed) //in-case of successful charge, proceed with notification...
            {
                this._brokerService.ProcessAdhocPopulationRegisterQueries(DMLCommand.Create, serviceHeader, adhocPopulationRegisterQueryId);
            }

            return result;
        }

        /// <summary>
        /// Read-only lookup projected to the ad hoc DTO, with no save.
        /// </summary>
        public AdhocPopulationRegisterQueryDTO FindAdhocPopulationRegisterQuery(Guid adhocPopulationRegisterQueryId, ServiceHeader serviceHeader)
        {
            using (var detectContextScope = _dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.None))
            {
                return _adhocPopulationRegisterQueryRepository.Get<AdhocPopulationRegisterQueryDTO>(adhocPopulationRegisterQueryId, serviceHeader);
            }
        }

        /// <summary>
        /// Same search shape as FindPopulationRegisterQueries, using the ad hoc specification and
        /// repository with the same SequentialId sort and true flag.
        /// </summary>
        public PageCollectionInfo<AdhocPopulationRegisterQueryDTO> FindAdhocPopulationRegisterQueries(int status, DateTime startDate, DateTime endDate, string text, int populationRegisterFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var detectContextScope = _dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.None))
            {
                var adhocPopulationRegisterQueryFullTextSpec = AdhocPopulationRegisterQuerySpecifications.AdhocPopulationRegisterQueryFullText(status, startDate, endDate, text, populationRegisterFilter);
                var sort = new List<String> { "SequentialId" };

                return this._adhocPopulationRegisterQueryRepository.AllMatchingPaged<AdhocPopulationRegisterQueryDTO>(adhocPopulationRegisterQueryFullTextSpec, pageIndex, pageSize, sort, true, serviceHeader);
            }
        }

        /// <summary>
        /// Same shape as FindThirdPartyNotifiablePopulationRegisterQueries. The ad hoc
        /// specification builds the text, filter and daysCap conditions, and the repository call
        /// takes a page size but no page index.
        /// </summary>
        public PageCollectionInfo<AdhocPopulationRegisterQueryDTO> FindThirdPartyNotifiableAdhocPopulationRegisterQueries(string text, int populationRegisterFilter, int pageSize, int daysCap, ServiceHeader serviceHeader)
        {
            using (var detectContextScope = _dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.None))
            {
                var adhocPopulationRegisterQueryFullTextSpec = AdhocPopulationRegisterQuerySpecifications.ThirdPartyNotifiableAdhocPopulationRegisterQueries(text, populationRegisterFilter, daysCap);
                var sort = new List<String> { "SequentialId" };

                return this._adhocPopulationRegisterQueryRepository.AllMatchingRandom<AdhocPopulationRegisterQueryDTO>(adhocPopulationRegisterQueryFullTextSpec, pageSize, sort, true, serviceHeader);
            }
        }
    }
}
