/*
 * Takes new-member enrollment requests through creation, audit and authorization into a customer
 * record, along with their signatories and next of kin. AddNewEnrollmentRequest stores a Pending
 * request, then may match a mobile-to-bank transaction by TransID and queue a population-register
 * query. The sync methods store those verification results and call the private
 * AuthorizeEnrollmentRequest. That method scores the request, marks it Audited or Rejected, and
 * when it is audited either notifies the broker or calls the public AuthorizeEnrollmentRequest to
 * create the customer. The public audit and authorize methods each check the request's current
 * status first, and most writes open their own scope and commit through SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.MainBoundedContext.RegistryModule.Aggregates.EnrollmentRequestAgg;
using Valrezo.EntityFramework.Interfaces;
using Domain.MainBoundedContext.ValueObjects;
using Infrastructure.Crosscutting.Framework.Utils;
using Domain.MainBoundedContext.RegistryModule.Aggregates.EnrollmentRequestSignatoryAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.EnrollmentRequestNextOfKinAgg;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.RegistryModule.Extensions;
using Domain.Seedwork;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Domain.MainBoundedContext.RegistryModule.Aggregates.AdhocPopulationRegisterQueryAgg;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.Services;
using Domain.MainBoundedContext.AccountsModule.Aggregates.MobileToBankRequestAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Application.MainBoundedContext.FrontOfficeModule.Services;
using Domain.MainBoundedContext.RegistryModule.Aggregates.NextOfKinAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.PayrollNumberAgg;
using Domain.Seedwork.Specification;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Models;
using Application.MainBoundedContext.AdministrationModule.Services;
using Application.MainBoundedContext.ThirdPartyModule.Services;
using Application.MainBoundedContext.AlternateChannelsModule.Services;
using Infrastructure.Crosscutting.Framework.Configuration;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    /// <summary>
    /// The class keeps no mutable state of its own beyond the injected collaborators. Calls share
    /// data only through the database and through DTOs handed between methods, some of which are
    /// changed in place, such as BranchId during authorization.
    /// </summary>
    public class EnrollmentRequestAppService : IEnrollmentRequestAppService
    {
        #region Fields

        /// <summary>
        /// This is the module navigation code used whenever the service drives a step itself rather
        /// than a caller. That covers the automatic Post authorization from the private
        /// AuthorizeEnrollmentRequest and the journal built in
        /// PostEnrollmentRequestMobileToBankRequest.
        /// </summary>
        private const int DefaultModuleNavigationItemCode = 0x9999;

        /// <summary>
        /// Each method opens a scope from this factory: Create for work that ends in SaveChanges,
        /// and CreateReadOnly for lookups that only project entities to DTOs.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<EnrollmentRequest> _enrollmentRequestRepository;
        private readonly IRepository<EnrollmentRequestSignatory> _enrollmentRequestSignatoryRepository;
        private readonly IRepository<EnrollmentRequestNextOfKin> _enrollmentRequestNextOfKinRepository;
        private readonly IRepository<AdhocPopulationRegisterQuery> _adhocPopulationRegisterQueryRepository;
        /// <summary>
        /// This repository is read by TransID in FindMobileToBankRequest. It is written only when
        /// PostEnrollmentRequestMobileToBankRequest marks a transaction Posted after its journal is
        /// saved.
        /// </summary>
        private readonly IRepository<MobileToBankRequest> _mobileToBankRequestRepository;
        private readonly IRepository<Customer> _customerRepository;
        private readonly IRepository<NextOfKin> _nextOfKinRepository;
        private readonly IRepository<PayrollNumber> _payrollNumberRepository;
        /// <summary>
        /// Used only to pick the earliest-created branch when an automatically audited request does
        /// not come from a broker.
        /// </summary>
        private readonly IBranchAppService _branchAppService;
        private readonly IPayrollNumberAppService _payrollNumberAppService;
        private readonly IMembershipClassAppService _membershipClassAppService;
        private readonly IAlternateChannelActivationRequestAppService _alternateChannelActivationRequestAppService;
        /// <summary>
        /// Queues follow-up work: population-register queries, new-member alert messages, broker
        /// authorization notices and mobile-to-bank postings, each identified by a record Id or
        /// payload passed in.
        /// </summary>
        private readonly IBrokerService _brokerService;
        private readonly IBrokerRequestAppService _brokerRequestAppService;
        private readonly IPointOfSaleTerminalAppService _pointOfSaleTerminalAppService;
        /// <summary>
        /// This service and the next one receive the formatted member number or group code after
        /// authorization, one service for each of the two third-party origins handled in
        /// AuthorizeEnrollmentRequest.
        /// </summary>
        private readonly ICase360AppService _case360AppService;
        private readonly IAlfrescoAppService _alfrescoAppService;
        /// <summary>
        /// Adds document links to every DTO returned by the four enrollment request find methods,
        /// after the overall score has been computed.
        /// </summary>
        private readonly IEdmsProxyService _edmsProxyService;
        private readonly ICustomerAccountAppService _customerAccountAppService;
        /// <summary>
        /// Used only by PostEnrollmentRequestMobileToBankRequest, to pair the accounts on the
        /// journal and to bulk-save it.
        /// </summary>
        private readonly IJournalEntryPostingService _journalEntryPostingService;
        private readonly IPostingPeriodAppService _postingPeriodAppService;
        /// <summary>
        /// Allocates the member number and the account number during Post authorization, each from
        /// its own numbering series.
        /// </summary>
        private readonly INumberingSeriesAppService _numberingSeriesAppService;
        /// <summary>
        /// Supplies broker settings whose SqlTextSearchMode shapes the duplicate-customer and
        /// TransID lookups, and is handed to the customer reference generators.
        /// </summary>
        private readonly IServiceBrokerConfigOptions _serviceBrokerConfigOptions;

        #endregion

        #region Constructors

        /// <summary>
        /// Every dependency is required. A null argument throws ArgumentNullException with that
        /// parameter's name before any field is assigned, and every assigned field comes from a
        /// checked parameter, so a constructed service holds no null collaborator.
        /// </summary>
        public EnrollmentRequestAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<EnrollmentRequest> enrollmentRequestRepository, IRepository<EnrollmentRequestSignatory> enrollmentRequestSignatoryRepository, IRepository<EnrollmentRequestNextOfKin> enrollmentRequestNextOfKinRepository, IRepository<AdhocPopulationRegisterQuery> adhocPopulationRegisterQueryRepository, IRepository<MobileToBankRequest> mobileToBankRequestRepository, IRepository<Customer> customerRepository, IRepository<NextOfKin> nextOfKinRepository, IRepository<PayrollNumber> payrollNumberRepository, IBranchAppService branchAppService, ICommissionAppService commissionAppService, IPayrollNumberAppService payrollNumberAppService, IPostingPeriodAppService postingPeriodAppService, IMembershipClassAppService membershipClassAppService, IAlternateChannelActivationRequestAppService alternateChannelActivationRequestAppService, IJournalEntryPostingService journalEntryPostingService, IBrokerService brokerService, IBrokerRequestAppService brokerRequestAppService, IPointOfSaleTerminalAppService pointOfSaleTerminalAppService, ICase360AppService case360AppService, IAlfrescoAppService alfrescoAppService, IEdmsProxyService edmsProxyService, ICustomerAccountAppService customerAccountAppService, INumberingSeriesAppService numberingSeriesAppService, IServiceBrokerConfigOptions serviceBrokerConfigOptions)
        {
            if (dbContextScopeFactory == null) throw new ArgumentNullException("dbContextScopeFactory");
            if (enrollmentRequestRepository == null) throw new ArgumentNullException("enrollmentRequestRepository");
            if (enrollmentRequestSignatoryRepository == null) throw new ArgumentNullException("enrollmentRequestSignatoryRepository");
            if (enrollmentRequestNextOfKinRepository == null) throw new ArgumentNullException("enrollmentRequestNextOfKinRepository");
            if (adhocPopulationRegisterQueryRepository == null) throw new ArgumentNullException("adhocPopulationRegisterQueryRepository");
            if (mobileToBankRequestRepository == null) throw new ArgumentNullException("mobileToBankRequestRepository");
            if (customerRepository == null) throw new ArgumentNullException("customerRepository");
            if (nextOfKinRepository == null) throw new ArgumentNullException("nextOfKinRepository");
            if (payrollNumberRepository == null) throw new ArgumentNullException("payrollNumberRepository");
            if (branchAppService == null) throw new ArgumentNullException("branchAppService");
            if (commissionAppService == null) throw new ArgumentNullException("commissionAppService");
            if (payrollNumberAppService == null) throw new ArgumentNullException("payrollNumberAppService");
            if (postingPeriodAppService == null) throw new ArgumentNullException("postingPeriodAppService");
            if (membershipClassAppService == null) throw new ArgumentNullException("membershipClassAppService");
            if (alternateChannelActivationRequestAppService == null) throw new ArgumentNullException("alternateChannelActivationRequestAppService");
            if (journalEntryPostingService == null) throw new ArgumentNullException("journalEntryPostingService");
            if (brokerService == null) throw new ArgumentNullException("brokerService");
            if (brokerRequestAppService == null) throw new ArgumentNullException("brokerRequestAppService");
            if (pointOfSaleTerminalAppService == null) throw new ArgumentNullException("pointOfSaleTerminalAppService");
            if (case360AppService == null) throw new ArgumentNullException("case360AppService");
            if (alfrescoAppService == null) throw new ArgumentNullException("alfrescoAppService");
            if (edmsProxyService == null) throw new ArgumentNullException("edmsProxyService");
            if (customerAccountAppService == null) throw new ArgumentNullException("customerAccountAppService");
            if (numberingSeriesAppService == null) throw new ArgumentNullException("numberingSeriesAppService");
            if (serviceBrokerConfigOptions == null) throw new ArgumentNullException("serviceBrokerConfigOptions");

            this._dbContextScopeFactory = dbContextScopeFactory;
            this._enrollmentRequestRepository = enrollmentRequestRepository;
            this._enrollmentRequestSignatoryRepository = enrollmentRequestSignatoryRepository;
            this._enrollmentRequestNextOfKinRepository = enrollmentRequestNextOfKinRepository;
            this._adhocPopulationRegisterQueryRepository = adhocPopulationRegisterQueryRepository;
            this._customerRepository = customerRepository;
            this._nextOfKinRepository = nextOfKinRepository;
            this._payrollNumberRepository = payrollNumberRepository;
            this._branchAppService = branchAppService;
            this._payrollNumberAppService = payrollNumberAppService;
            this._membershipClassAppService = membershipClassAppService;
            this._alternateChannelActivationRequestAppService = alternateChannelActivationRequestAppService;
            this._brokerService = brokerService;
            this._brokerRequestAppService = brokerRequestAppService;
            this._pointOfSaleTerminalAppService = pointOfSaleTerminalAppService;
            this._case360AppService = case360AppService;
            this._alfrescoAppService = alfrescoAppService;
            this._edmsProxyService = edmsProxyService;
            this._customerAccountAppService = customerAccountAppService;
            this._postingPeriodAppService = postingPeriodAppService;
            this._serviceBrokerConfigOptions = serviceBrokerConfigOptions;
            this._journalEntryPostingService = journalEntryPostingService;
            this._numberingSeriesAppService = numberingSeriesAppService;
            this._mobileToBankRequestRepository = mobileToBankRequestRepository;
        }

        #endregion

        #region IEnrollmentRequestAppService Members

        /// <summary>
        /// Validates and stores a new Pending request together with its signatories and next of kin
        /// in one scope. Then, outside that scope, it runs the two verification side flows unless
        /// their bypass flags are set. It returns the saved request projected back to a DTO.
        /// Invalid input or a duplicate identity throws InvalidOperationException before anything
        /// is added.
        /// </summary>
        public EnrollmentRequestDTO AddNewEnrollmentRequest(EnrollmentRequestDTO enrollmentRequestDTO, List<EnrollmentRequestSignatoryDTO> enrollmentRequestSignatoryDTOs, List<EnrollmentRequestNextOfKinDTO> enrollmentRequestNextOfKinDTOs, ServiceHeader serviceHeader)
        {
            #region Validation

            // Validation runs on a projected binding model, so the filler ids set below only let
            // validation pass. The factory call further down still receives the DTO's own ids,
            // which may be null or empty.
            var enrollmentRequestBindingModel = enrollmentRequestDTO.ProjectedAs<EnrollmentRequestBindingModel>();

            //For now in BrokerService.ProcessBrokerEnrollmentRequestMobileToBankPostingHelper(),
            //we do not always have valid values for enrollmentRequestDTO.DutyStationId, enrollmentRequestDTO.AdministrativeDivisionId and enrollmentRequestDTO.EmployerId
            if (enrollmentRequestDTO.DutyStationId == null || enrollmentRequestDTO.DutyStationId == Guid.Empty) enrollmentRequestBindingModel.DutyStationId = Guid.NewGuid();
            if (enrollmentRequestDTO.AdministrativeDivisionId == null || enrollmentRequestDTO.AdministrativeDivisionId == Guid.Empty) enrollmentRequestBindingModel.AdministrativeDivisionId = Guid.NewGuid();
            if (enrollmentRequestDTO.EmployerId == null || enrollmentRequestDTO.EmployerId == Guid.Empty) enrollmentRequestBindingModel.EmployerId = Guid.NewGuid();

            // ValidateAll fills ErrorMessages, and each message becomes one line of the exception
            // text. For example, two failing fields give a two-line message.
            enrollmentRequestBindingModel.ValidateAll();
            if (enrollmentRequestBindingModel.HasErrors)
            {
                throw new InvalidOperationException(string.Join(Environment.NewLine, enrollmentRequestBindingModel.ErrorMessages));
            }
            #endregion

            // The request, its signatories and its next of kin are all added in this scope and
            // committed by a single SaveChanges. A throw before that call, such as the duplicate
            // check, leaves none of them saved.
            using (var scope = _dbContextScopeFactory.Create())
            {
                //Create value objects
                var address = new Address(enrollmentRequestDTO.AddressAddressLine1, enrollmentRequestDTO.AddressAddressLine2, enrollmentRequestDTO.AddressStreet,
                    enrollmentRequestDTO.AddressPostalCode, enrollmentRequestDTO.AddressCity, enrollmentRequestDTO.AddressEmail,
                    enrollmentRequestDTO.AddressLandLine, enrollmentRequestDTO.AddressMobileLine, enrollmentRequestDTO.AddressInternet,
                    enrollmentRequestDTO.AddressLocationLongitude, enrollmentRequestDTO.AddressLocationLatitude);

                // The DTO's enum-typed fields are cast to int because the value-object
                // constructors take numeric codes. The same conversion is repeated in
                // UpdateEnrollmentRequest and AuthorizeEnrollmentRequest, so a new field must be
                // added in all three.
                var individual = new Individual((int)enrollmentRequestDTO.IndividualType, (int)enrollmentRequestDTO.IndividualGender, (int)enrollmentRequestDTO.IndividualSalutation,
                    enrollmentRequestDTO.IndividualFirstName, enrollmentRequestDTO.IndividualLastName, enrollmentRequestDTO.IndividualBirthDate,
                    (int)enrollmentRequestDTO.IndividualNationality, (int)enrollmentRequestDTO.IndividualIdentityCardType,
                    enrollmentRequestDTO.IndividualIdentityCardNumber, enrollmentRequestDTO.IndividualIdentityCardSerialNumber,
                    (int)enrollmentRequestDTO.IndividualMaritalStatus, (int)enrollmentRequestDTO.IndividualEducationLevel,
                    enrollmentRequestDTO.IndividualEmploymentDesignation, (int)enrollmentRequestDTO.IndividualEmploymentTermsOfService,
                    enrollmentRequestDTO.IndividualEmploymentDate, (int)enrollmentRequestDTO.IndividualDisabilityType,
                    enrollmentRequestDTO.IndividualHudumaNumber, (int)enrollmentRequestDTO.IndividualRetirementAge);

                var nonIndividual = new NonIndividual(enrollmentRequestDTO.NonIndividualDescription, enrollmentRequestDTO.NonIndividualRegistrationNumber,
                    enrollmentRequestDTO.NonIndividualRegistrationSerialNumber, enrollmentRequestDTO.NonIndividualDateEstablished, enrollmentRequestDTO.NonIndividualMeetingFrequency,
                    (int)enrollmentRequestDTO.NonIndividualMeetingDayOfWeek, enrollmentRequestDTO.NonIndividualMeetingTime,
                    enrollmentRequestDTO.NonIndividualMeetingPlace);

                // Both verification payloads are copied from the DTO as given.
                // SyncAdhocPopulationRegisterQueryResponse and SyncMobileToBankRequest later
                // replace them whole, with verified data and a Levenshtein score.
                var populationRegisterPayload = new PopulationRegisterPayload((int)enrollmentRequestDTO.PopulationRegisterPayloadStatus, enrollmentRequestDTO.PopulationRegisterPayloadIDNumber,
                    enrollmentRequestDTO.PopulationRegisterPayloadSerialNumber, enrollmentRequestDTO.PopulationRegisterPayloadGender, enrollmentRequestDTO.PopulationRegisterPayloadFirstName,
                    enrollmentRequestDTO.PopulationRegisterPayloadOtherName, enrollmentRequestDTO.PopulationRegisterPayloadSurname, enrollmentRequestDTO.PopulationRegisterPayloadDateOfBirth,
                    enrollmentRequestDTO.PopulationRegisterPayloadDateOfDeath, enrollmentRequestDTO.PopulationRegisterPayloadDateOfIssue, enrollmentRequestDTO.PopulationRegisterPayloadDateOfExpiry,
                    enrollmentRequestDTO.PopulationRegisterPayloadLevenshteinScoreInputValue, enrollmentRequestDTO.PopulationRegisterPayloadLevenshteinScoreTestValue,
                    enrollmentRequestDTO.PopulationRegisterPayloadLevenshteinScorePercentage);

                var consumerToBusinessPayload = new ConsumerToBusinessPayload((int)enrollmentRequestDTO.ConsumerToBusinessPayloadStatus, enrollmentRequestDTO.ConsumerToBusinessPayloadMSISDN,
                    enrollmentRequestDTO.ConsumerToBusinessPayloadBusinessShortCode, enrollmentRequestDTO.ConsumerToBusinessPayloadTransID, enrollmentRequestDTO.ConsumerToBusinessPayloadTransAmount,
                    enrollmentRequestDTO.ConsumerToBusinessPayloadTransTime, enrollmentRequestDTO.ConsumerToBusinessPayloadBillRefNumber, enrollmentRequestDTO.ConsumerToBusinessPayloadKYCInfo,
                    enrollmentRequestDTO.ConsumerToBusinessPayloadOriginIdentifier, enrollmentRequestDTO.ConsumerToBusinessPayloadLevenshteinScoreInputValue,
                    enrollmentRequestDTO.ConsumerToBusinessPayloadLevenshteinScoreTestValue, enrollmentRequestDTO.ConsumerToBusinessPayloadLevenshteinScorePercentage);

                //Create domain object
                var enrollmentRequest = EnrollmentRequestFactory.CreateEnrollmentRequest(enrollmentRequestDTO.EmployerId, enrollmentRequestDTO.DutyStationId,
                    enrollmentRequestDTO.AdministrativeDivisionId, enrollmentRequestDTO.EmploymentSectorId, enrollmentRequestDTO.RelationshipManagerId, enrollmentRequestDTO.MembershipClassId, enrollmentRequestDTO.ElectoralZoneId,
                    enrollmentRequestDTO.PersonalFileNumber, enrollmentRequestDTO.PersonalIdentificationNumber, enrollmentRequestDTO.PayrollNumbers, individual, nonIndividual, address, enrollmentRequestDTO.MonthlyContribution,
                    enrollmentRequestDTO.EnrollmentDate, enrollmentRequestDTO.RecruitedBy, enrollmentRequestDTO.Remarks, enrollmentRequestDTO.BypassIprsKYCValidation, enrollmentRequestDTO.BypassMpesaKYCValidation, enrollmentRequestDTO.TransID, populationRegisterPayload, consumerToBusinessPayload);

                // These fields are not factory parameters, so they are set afterwards. Status is
                // forced to Pending, so the request must pass AuditEnrollmentRequest or the
                // automatic KYC path before the public AuthorizeEnrollmentRequest will accept it.
                enrollmentRequest.Origin = enrollmentRequestDTO.Origin;
                enrollmentRequest.OriginIdentifier = enrollmentRequestDTO.OriginIdentifier;
                enrollmentRequest.PassportImageId = enrollmentRequestDTO.PassportImageId;
                enrollmentRequest.SignatureImageId = enrollmentRequestDTO.SignatureImageId;
                enrollmentRequest.IdentityCardBackSideImageId = enrollmentRequestDTO.IdentityCardBackSideImageId;
                enrollmentRequest.IdentityCardFrontSideImageId = enrollmentRequestDTO.IdentityCardFrontSideImageId;
                enrollmentRequest.Status = (byte)BatchStatus.Pending;

                //Disallow if identity card number is not unique for individual customer type
                bool allowCreation = true;
                // The uniqueness rule follows the membership class customer type. Individual
                // customers are checked by identity card number, with true passed as the match
                // flag, and the other three types by registration number. A blank number skips the
                // check, and a type value outside these four cases skips both checks.
                switch ((CustomerType)enrollmentRequestDTO.MembershipClassCustomerType)
                {
                    case CustomerType.IndividualCustomer:
                        if (!string.IsNullOrWhiteSpace(enrollmentRequest.Individual.IdentityCardNumber))
                        {
                            ISpecification<EnrollmentRequest> specification = EnrollmentRequestSpecifications.EnrollmentRequestIndividualIdentityCardNumber(enrollmentRequest.Individual.IdentityCardNumber, true);
                            List<EnrollmentRequest> enrollmentRequests = _enrollmentRequestRepository.AllMatching(specification, serviceHeader);
                            if (enrollmentRequests != null && enrollmentRequests.Any())
                            {
                                allowCreation = false;
                            }
                        }
                        break;

                    case CustomerType.NonIndividualCustomer:
                    case CustomerType.IndividualNonCustomer:
                    case CustomerType.NonIndividualNonCustomer:
                        if (!string.IsNullOrWhiteSpace(enrollmentRequest.NonIndividual.RegistrationNumber))
                        {
                            //Check for unique registration number
                            ISpecification<EnrollmentRequest> specification = EnrollmentRequestSpecifications.EnrollmentRequestNonIndividualRegistrationNumber(enrollmentRequest.NonIndividual.RegistrationNumber);
                            List<EnrollmentRequest> enrollmentRequests = _enrollmentRequestRepository.AllMatching(specification, serviceHeader);
                            if (enrollmentRequests != null && enrollmentRequests.Any())
                            {
                                allowCreation = false;
                            }
                        }
                        break;
                }
                if (!allowCreation)
                {
                    // Both branches share this message, so it does not say whether the identity
                    // card or the registration number collided.
                    throw new InvalidOperationException("Sorry, but an enrollment request with a similar identity already exists!");
                }

                // The children below are keyed by enrollmentRequest.Id, which is read from the
                // in-memory object before SaveChanges runs.
                _enrollmentRequestRepository.Add(enrollmentRequest, serviceHeader);

                //Attach signatories - by now this exists
                if (enrollmentRequestSignatoryDTOs != null && enrollmentRequestSignatoryDTOs.Any())
                {
                    foreach (var enrollmentRequestSignatoryDTO in enrollmentRequestSignatoryDTOs)
                    {
                        // Signatory addresses use the nine-argument Address constructor, without
                        // the location longitude and latitude the main request carries.
                        var signatoryAddress = new Address(enrollmentRequestSignatoryDTO.AddressAddressLine1, enrollmentRequestSignatoryDTO.AddressAddressLine2, enrollmentRequestSignatoryDTO.AddressStreet,
                            enrollmentRequestSignatoryDTO.AddressPostalCode, enrollmentRequestSignatoryDTO.AddressCity, enrollmentRequestSignatoryDTO.AddressEmail,
                            enrollmentRequestSignatoryDTO.AddressLandLine, enrollmentRequestSignatoryDTO.AddressMobileLine, enrollmentRequestSignatoryDTO.AddressInternet);

                        // Each signatory is added to its repository at once, but all of them are
                        // committed together with the request by the single SaveChanges below.
                        var signatory = EnrollmentRequestSignatoryFactory.CreateEnrollmentRequestSignatory(enrollmentRequest.Id, enrollmentRequestSignatoryDTO.Salutation, enrollmentRequestSignatoryDTO.FirstName,
                            enrollmentRequestSignatoryDTO.LastName, enrollmentRequestSignatoryDTO.IdentityCardType, enrollmentRequestSignatoryDTO.IdentityCardNumber,
                            enrollmentRequestSignatoryDTO.Gender, enrollmentRequestSignatoryDTO.Relationship, signatoryAddress, enrollmentRequestSignatoryDTO.Remarks);
                        _enrollmentRequestSignatoryRepository.Add(signatory, serviceHeader);
                    }
                }

                //Attach next of kins - by now this exists
                if (enrollmentRequestNextOfKinDTOs != null && enrollmentRequestNextOfKinDTOs.Any())
                {
                    foreach (var enrollmentRequestNextOfKinDTO in enrollmentRequestNextOfKinDTOs)
                    {
                        var nextOfKinAddress = new Address(enrollmentRequestNextOfKinDTO.AddressAddressLine1, enrollmentRequestNextOfKinDTO.AddressAddressLine2, enrollmentRequestNextOfKinDTO.AddressStreet,
                            enrollmentRequestNextOfKinDTO.AddressPostalCode, enrollmentRequestNextOfKinDTO.AddressCity, enrollmentRequestNextOfKinDTO.AddressEmail,
                            enrollmentRequestNextOfKinDTO.AddressLandLine, enrollmentRequestNextOfKinDTO.AddressMobileLine, enrollmentRequestNextOfKinDTO.AddressInternet);

                        var nextOfKin = EnrollmentRequestNextOfKinFactory.CreateEnrollmentRequestNextOfKin(enrollmentRequest.Id, enrollmentRequestNextOfKinDTO.Salutation, enrollmentRequestNextOfKinDTO.FirstName,
                            enrollmentRequestNextOfKinDTO.LastName, enrollmentRequestNextOfKinDTO.BirthDate, (int)enrollmentRequestNextOfKinDTO.EducationLevel,
                            enrollmentRequestNextOfKinDTO.IdentityCardType, enrollmentRequestNextOfKinDTO.IdentityCardNumber, enrollmentRequestNextOfKinDTO.IdentityCardSerialNumber, enrollmentRequestNextOfKinDTO.Gender,
                            enrollmentRequestNextOfKinDTO.Relationship, nextOfKinAddress, enrollmentRequestNextOfKinDTO.NominatedPercentage, enrollmentRequestNextOfKinDTO.VitalStatus, enrollmentRequestNextOfKinDTO.VitalStatusDate, enrollmentRequestNextOfKinDTO.Remarks);
                        // The four role flags are not factory parameters, so they are copied after
                        // creation. A flag left out here would not be taken from the DTO.
                        nextOfKin.IsNextOfKin = enrollmentRequestNextOfKinDTO.IsNextOfKin;
                        nextOfKin.IsNominee = enrollmentRequestNextOfKinDTO.IsNominee;
                        nextOfKin.IsBenevolentChild = enrollmentRequestNextOfKinDTO.IsBenevolentChild;
                        nextOfKin.IsBenevolentSpouse = enrollmentRequestNextOfKinDTO.IsBenevolentSpouse;
                        _enrollmentRequestNextOfKinRepository.Add(nextOfKin, serviceHeader);
                    }
                }

                // The save count is ignored. After the commit the entity is projected, so the
                // caller receives stored values such as the generated Id and serial number.
                scope.SaveChanges(serviceHeader);

                enrollmentRequestDTO = enrollmentRequest.ProjectedAs<EnrollmentRequestDTO>();
            }

            //Check whether there was a conversion from mobile to bank
            if (enrollmentRequestDTO != null && !enrollmentRequestDTO.BypassMpesaKYCValidation)
            {
                //Update enrollment request with incoming funds information from mobile
                var mobileToBankRequestDTO = FindMobileToBankRequest(enrollmentRequestDTO.TransID, serviceHeader);
                // With no matching transaction nothing happens here. SyncMobileToBankRequest is
                // public and matches requests by TransID on its own, so it can still be called for
                // this request later.
                if (mobileToBankRequestDTO != null)
                {
                    // A successful sync also calls the private AuthorizeEnrollmentRequest. That
                    // call can audit the request and, for non-broker origins, create the customer
                    // before this method returns.
                    SyncMobileToBankRequest(mobileToBankRequestDTO, serviceHeader);
                }
            }

            //Check whether there was a population register check request
            if (enrollmentRequestDTO != null && !enrollmentRequestDTO.BypassIprsKYCValidation)
            {
                //Populate Population Register Query Payload
                var adhocPopulationRegisterQueryDTO = new AdhocPopulationRegisterQueryDTO()
                {
                    Origin = (byte)Origin.SelfRegistration,
                    IdentityType = (byte)IdentityType.IdentityCard,
                    IdentityNumber = enrollmentRequestDTO.IdentificationNumber,

                    //Tieback
                    AlternateChannelActivationRequestId = enrollmentRequestDTO.Id
                };

                //Add and queue
                AddNewAdhocPopulationRegisterQuery(adhocPopulationRegisterQueryDTO, serviceHeader);
            }

            // The returned DTO reflects the first SaveChanges, so status changes made by the sync
            // and authorization calls above are not in it. The population-register query queued
            // above stores this request's Id in AlternateChannelActivationRequestId, so the
            // response can be tied back to the request.
            return enrollmentRequestDTO;
        }

        /// <summary>
        /// Stores a request with no signatories or next of kin. The full overload skips null lists.
        /// </summary>
        public EnrollmentRequestDTO AddNewEnrollmentRequest(EnrollmentRequestDTO enrollmentRequestDTO, ServiceHeader serviceHeader)
        {
            return AddNewEnrollmentRequest(enrollmentRequestDTO, null, null, serviceHeader);
        }

        /// <summary>
        /// Rebuilds the request from the DTO and merges it into the stored one, keeping
        /// SerialNumber, Origin and OriginIdentifier from the stored record. It returns true after
        /// any completed save, including when no request has the given Id, because SaveChanges
        /// still runs and a zero count satisfies &gt;= 0.
        /// </summary>
        public bool UpdateEnrollmentRequest(EnrollmentRequestDTO enrollmentRequestDTO, ServiceHeader serviceHeader)
        {
            //Turn on validation
            var enrollmentRequestBindingModel = enrollmentRequestDTO.ProjectedAs<EnrollmentRequestBindingModel>();
            enrollmentRequestBindingModel.ValidateAll();
            if (enrollmentRequestBindingModel.HasErrors)
            {
                throw new InvalidOperationException(string.Join(Environment.NewLine, enrollmentRequestBindingModel.ErrorMessages));
            }

            using (var scope = _dbContextScopeFactory.Create())
            {
                var enrollmentRequest = _enrollmentRequestRepository.Get(enrollmentRequestDTO.Id, serviceHeader);
                if (enrollmentRequest != null)
                {
                    //Create value objects
                    var address = new Address(enrollmentRequestDTO.AddressAddressLine1, enrollmentRequestDTO.AddressAddressLine2, enrollmentRequestDTO.AddressStreet,
                        enrollmentRequestDTO.AddressPostalCode, enrollmentRequestDTO.AddressCity, enrollmentRequestDTO.AddressEmail,
                        enrollmentRequestDTO.AddressLandLine, enrollmentRequestDTO.AddressMobileLine, enrollmentRequestDTO.AddressInternet,
                        enrollmentRequestDTO.AddressLocationLongitude, enrollmentRequestDTO.AddressLocationLatitude);

                    var individual = new Individual((int)enrollmentRequestDTO.IndividualType, (int)enrollmentRequestDTO.IndividualGender, (int)enrollmentRequestDTO.IndividualSalutation,
                        enrollmentRequestDTO.IndividualFirstName, enrollmentRequestDTO.IndividualLastName, enrollmentRequestDTO.IndividualBirthDate,
                        (int)enrollmentRequestDTO.IndividualNationality, (int)enrollmentRequestDTO.IndividualIdentityCardType,
                        enrollmentRequestDTO.IndividualIdentityCardNumber, enrollmentRequestDTO.IndividualIdentityCardSerialNumber,
                        (int)enrollmentRequestDTO.IndividualMaritalStatus, (int)enrollmentRequestDTO.IndividualEducationLevel,
                        enrollmentRequestDTO.IndividualEmploymentDesignation, (int)enrollmentRequestDTO.IndividualEmploymentTermsOfService,
                        enrollmentRequestDTO.IndividualEmploymentDate, (int)enrollmentRequestDTO.IndividualDisabilityType,
                        enrollmentRequestDTO.IndividualHudumaNumber, (int)enrollmentRequestDTO.IndividualRetirementAge);

                    var nonIndividual = new NonIndividual(enrollmentRequestDTO.NonIndividualDescription, enrollmentRequestDTO.NonIndividualRegistrationNumber,
                        enrollmentRequestDTO.NonIndividualRegistrationSerialNumber, enrollmentRequestDTO.NonIndividualDateEstablished, enrollmentRequestDTO.NonIndividualMeetingFrequency,
                        (int)enrollmentRequestDTO.NonIndividualMeetingDayOfWeek, enrollmentRequestDTO.NonIndividualMeetingTime,
                        enrollmentRequestDTO.NonIndividualMeetingPlace);

                    var populationRegisterPayload = new PopulationRegisterPayload((int)enrollmentRequestDTO.PopulationRegisterPayloadStatus, enrollmentRequestDTO.PopulationRegisterPayloadIDNumber,
                        enrollmentRequestDTO.PopulationRegisterPayloadSerialNumber, enrollmentRequestDTO.PopulationRegisterPayloadGender, enrollmentRequestDTO.PopulationRegisterPayloadFirstName,
                        enrollmentRequestDTO.PopulationRegisterPayloadOtherName, enrollmentRequestDTO.PopulationRegisterPayloadSurname, enrollmentRequestDTO.PopulationRegisterPayloadDateOfBirth,
                        enrollmentRequestDTO.PopulationRegisterPayloadDateOfDeath, enrollmentRequestDTO.PopulationRegisterPayloadDateOfIssue, enrollmentRequestDTO.PopulationRegisterPayloadDateOfExpiry,
                        enrollmentRequestDTO.PopulationRegisterPayloadLevenshteinScoreInputValue, enrollmentRequestDTO.PopulationRegisterPayloadLevenshteinScoreTestValue,
                        enrollmentRequestDTO.PopulationRegisterPayloadLevenshteinScorePercentage);

                    var consumerToBusinessPayload = new ConsumerToBusinessPayload((int)enrollmentRequestDTO.ConsumerToBusinessPayloadStatus, enrollmentRequestDTO.ConsumerToBusinessPayloadMSISDN,
                        enrollmentRequestDTO.ConsumerToBusinessPayloadBusinessShortCode, enrollmentRequestDTO.ConsumerToBusinessPayloadTransID, enrollmentRequestDTO.ConsumerToBusinessPayloadTransAmount,
                        enrollmentRequestDTO.ConsumerToBusinessPayloadTransTime, enrollmentRequestDTO.ConsumerToBusinessPayloadBillRefNumber, enrollmentRequestDTO.ConsumerToBusinessPayloadKYCInfo,
                        enrollmentRequestDTO.ConsumerToBusinessPayloadOriginIdentifier, enrollmentRequestDTO.ConsumerToBusinessPayloadLevenshteinScoreInputValue,
                        enrollmentRequestDTO.ConsumerToBusinessPayloadLevenshteinScoreTestValue, enrollmentRequestDTO.ConsumerToBusinessPayloadLevenshteinScorePercentage);

                    //Create domain object
                    var enrollmentRequestNew = EnrollmentRequestFactory.CreateEnrollmentRequest(enrollmentRequestDTO.EmployerId, enrollmentRequestDTO.DutyStationId,
                        enrollmentRequestDTO.AdministrativeDivisionId, enrollmentRequestDTO.EmploymentSectorId, enrollmentRequestDTO.RelationshipManagerId, enrollmentRequestDTO.MembershipClassId, enrollmentRequestDTO.ElectoralZoneId,
                        enrollmentRequestDTO.PersonalFileNumber, enrollmentRequestDTO.PersonalIdentificationNumber, enrollmentRequestDTO.PayrollNumbers, individual, nonIndividual, address, enrollmentRequestDTO.MonthlyContribution,
                        enrollmentRequestDTO.EnrollmentDate, enrollmentRequestDTO.RecruitedBy, enrollmentRequestDTO.Remarks, enrollmentRequestDTO.BypassIprsKYCValidation, enrollmentRequestDTO.BypassMpesaKYCValidation, enrollmentRequestDTO.TransID, populationRegisterPayload, consumerToBusinessPayload);

                    enrollmentRequestNew.SerialNumber = enrollmentRequest.SerialNumber;
                    enrollmentRequestNew.Origin = enrollmentRequest.Origin;
                    enrollmentRequestNew.OriginIdentifier = enrollmentRequest.OriginIdentifier;
                    // A stored image id wins, and the DTO supplies one only where the stored value
                    // is null. For example, a stored PassportImageId of null with a DTO value G
                    // gives G, while a stored value S stays S whatever the DTO sends.
                    enrollmentRequestNew.PassportImageId = enrollmentRequest.PassportImageId ?? enrollmentRequestDTO.PassportImageId;
                    enrollmentRequestNew.SignatureImageId = enrollmentRequest.SignatureImageId ?? enrollmentRequestDTO.SignatureImageId;
                    enrollmentRequestNew.IdentityCardBackSideImageId = enrollmentRequest.IdentityCardBackSideImageId ?? enrollmentRequestDTO.IdentityCardBackSideImageId;
                    enrollmentRequestNew.IdentityCardFrontSideImageId = enrollmentRequest.IdentityCardFrontSideImageId ?? enrollmentRequestDTO.IdentityCardFrontSideImageId;
                    // Every update resets the status to Pending, so an audited or deferred request
                    // must be audited again after it is edited.
                    enrollmentRequestNew.Status = (byte)BatchStatus.Pending;

                    //Disallow if identity card number is not unique for individual customer type
                    bool allowCreation = true;
                    // Unlike the insert path, blank numbers are not skipped here. Matches are
                    // filtered through EnrollmentRequestEqualityComparer against the rebuilt
                    // request, so any stored record the comparer treats as equal to it does not
                    // count as a duplicate.
                    switch ((CustomerType)enrollmentRequestDTO.MembershipClassCustomerType)
                    {
                        case CustomerType.IndividualCustomer:
                            ISpecification<EnrollmentRequest> specification = EnrollmentRequestSpecifications.EnrollmentRequestIndividualIdentityCardNumber(enrollmentRequestNew.Individual.IdentityCardNumber, true);
                            List<EnrollmentRequest> enrollmentRequests = _enrollmentRequestRepository.AllMatching(specification, serviceHeader);
                            if (enrollmentRequests != null && enrollmentRequests.Except(new List<EnrollmentRequest>() { enrollmentRequestNew }, new EnrollmentRequestEqualityComparer()).Any())
                            {
                                allowCreation = false;
                            }
                            break;

                        case CustomerType.NonIndividualCustomer:
                        case CustomerType.IndividualNonCustomer:
                        case CustomerType.NonIndividualNonCustomer:
                            //Check for unique registration number
                            specification = EnrollmentRequestSpecifications.EnrollmentRequestNonIndividualRegistrationNumber(enrollmentRequestNew.NonIndividual.RegistrationNumber);
                            enrollmentRequests = _enrollmentRequestRepository.AllMatching(specification, serviceHeader);
                            if (enrollmentRequests != null)
                            {
                                if (enrollmentRequests.Except(new List<EnrollmentRequest>() { enrollmentRequestNew }, new EnrollmentRequestEqualityComparer()).Any())
                                {
                                    allowCreation = false;
                                }
                            }
                            break;
                    }
                    if (!allowCreation)
                    {
                        throw new InvalidOperationException("Sorry, but an enrollment request with a similar identity already exists!");
                    }

                    // Only the loaded entity and the rebuilt one are handed to Merge. The rebuilt
                    // object is never added to the repository, so no second request row is
                    // inserted by this method.
                    _enrollmentRequestRepository.Merge(enrollmentRequest, enrollmentRequestNew, serviceHeader);
                }
                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Reconciles a request's signatories with the incoming list. With none stored, every
        /// incoming DTO is added. Otherwise EnrollmentRequestSignatoryDTOEqualityComparer decides
        /// matches: stored {A, B} and incoming {B, C} give matched {B}, so C is added, A is removed
        /// and B is left alone. A null incoming list with stored signatories removes them all.
        /// </summary>
        public bool UpdateEnrollmentRequestSignatories(Guid enrollmentRequestId, List<EnrollmentRequestSignatoryDTO> enrollmentRequestSignatoryDTOs, ServiceHeader serviceHeader)
        {
            bool toReturn = false;
            using (var scope = _dbContextScopeFactory.Create())
            {
                // FindEnrollmentRequestSignatories returns null rather than an empty list when
                // nothing is stored. That is why this null-or-empty test selects the
                // add-everything branch below.
                var enrollmentRequestSignatoryDTOExisting = FindEnrollmentRequestSignatories(enrollmentRequestId, serviceHeader);
                if (enrollmentRequestSignatoryDTOExisting != null && enrollmentRequestSignatoryDTOExisting.Any())
                {
                    //Add non-existents
                    var existingSignatories = (enrollmentRequestSignatoryDTOExisting ?? new List<EnrollmentRequestSignatoryDTO>()).Select(c => { return c; });
                    var incomingSignatories = (enrollmentRequestSignatoryDTOs ?? new List<EnrollmentRequestSignatoryDTO>()).Select(c => { return c; });

                    #region Behold these

                    // This holds the signatories present in both lists, as
                    // decided by the DTO equality comparer.
                    var matchedSignatories = existingSignatories.Intersect(incomingSignatories, new EnrollmentRequestSignatoryDTOEqualityComparer());
                    // Except also yields distinct items, so two incoming DTOs that the comparer
                    // treats as equal produce only one new signatory.
                    var signatoriesToAdd = incomingSignatories.Except(matchedSignatories, new EnrollmentRequestSignatoryDTOEqualityComparer());
                    var signatoriesToDelete = existingSignatories.Except(matchedSignatories, new EnrollmentRequestSignatoryDTOEqualityComparer());
                    #endregion

                    foreach (var enrollmentRequestSignatoryDTO in signatoriesToAdd)
                    {
                        var addressSignatory = new Address(enrollmentRequestSignatoryDTO.AddressAddressLine1, enrollmentRequestSignatoryDTO.AddressAddressLine2, enrollmentRequestSignatoryDTO.AddressStreet,
                            enrollmentRequestSignatoryDTO.AddressPostalCode, enrollmentRequestSignatoryDTO.AddressCity, enrollmentRequestSignatoryDTO.AddressEmail,
                            enrollmentRequestSignatoryDTO.AddressLandLine, enrollmentRequestSignatoryDTO.AddressMobileLine, enrollmentRequestSignatoryDTO.AddressInternet);

                        EnrollmentRequestSignatory signatory = EnrollmentRequestSignatoryFactory.CreateEnrollmentRequestSignatory(enrollmentRequestId, enrollmentRequestSignatoryDTO.Salutation, enrollmentRequestSignatoryDTO.FirstName,
                            enrollmentRequestSignatoryDTO.LastName, enrollmentRequestSignatoryDTO.IdentityCardType, enrollmentRequestSignatoryDTO.IdentityCardNumber,
                            enrollmentRequestSignatoryDTO.Gender, enrollmentRequestSignatoryDTO.Relationship, addressSignatory, enrollmentRequestSignatoryDTO.Remarks);
                        _enrollmentRequestSignatoryRepository.Add(signatory, serviceHeader);
                    }

                    // Remove those that wasn't provided
                    foreach (var enrollmentRequestSignatoryDTO in signatoriesToDelete)
                    {
                        // Deletion uses the stored DTO's Id, so the entity is reloaded before
                        // Remove. An Id that no longer resolves is skipped.
                        EnrollmentRequestSignatory enrollmentRequestSignatory = _enrollmentRequestSignatoryRepository.Get(enrollmentRequestSignatoryDTO.Id, serviceHeader);
                        if (enrollmentRequestSignatory != null)
                        {
                            _enrollmentRequestSignatoryRepository.Remove(enrollmentRequestSignatory, serviceHeader);
                        }
                    }
                }
                else
                {
                    // With nothing stored, a null incoming list adds nothing, and the save below
                    // still returns true.
                    foreach (var enrollmentRequestSignatoryDTO in enrollmentRequestSignatoryDTOs ?? new List<EnrollmentRequestSignatoryDTO>())
                    {
                        var addressSignatory = new Address(enrollmentRequestSignatoryDTO.AddressAddressLine1, enrollmentRequestSignatoryDTO.AddressAddressLine2, enrollmentRequestSignatoryDTO.AddressStreet,
                            enrollmentRequestSignatoryDTO.AddressPostalCode, enrollmentRequestSignatoryDTO.AddressCity, enrollmentRequestSignatoryDTO.AddressEmail,
                            enrollmentRequestSignatoryDTO.AddressLandLine, enrollmentRequestSignatoryDTO.AddressMobileLine, enrollmentRequestSignatoryDTO.AddressInternet);

                        EnrollmentRequestSignatory signatory = EnrollmentRequestSignatoryFactory.CreateEnrollmentRequestSignatory(enrollmentRequestId, enrollmentRequestSignatoryDTO.Salutation, enrollmentRequestSignatoryDTO.FirstName,
                            enrollmentRequestSignatoryDTO.LastName, enrollmentRequestSignatoryDTO.IdentityCardType, enrollmentRequestSignatoryDTO.IdentityCardNumber,
                            enrollmentRequestSignatoryDTO.Gender, enrollmentRequestSignatoryDTO.Relationship, addressSignatory, enrollmentRequestSignatoryDTO.Remarks);
                        _enrollmentRequestSignatoryRepository.Add(signatory, serviceHeader);
                    }
                }
                // The result is true after any completed save, including one that changed nothing.
                toReturn = scope.SaveChanges(serviceHeader) >= 0;
            }
            return toReturn;
        }

        /// <summary>
        /// Works the same way as the signatory reconciliation, but for next of kin, using
        /// EnrollmentRequestNextOfKinDTOEqualityComparer. It also copies the four role flags onto
        /// each record it adds. Stored {A, B} with incoming {B, C} adds C and removes A.
        /// </summary>
        public bool UpdateEnrollmentRequestNextOfKins(Guid enrollmentRequestId, List<EnrollmentRequestNextOfKinDTO> enrollmentRequestNextOfKinDTOs, ServiceHeader serviceHeader)
        {
            bool toReturn = false;
            using (var scope = _dbContextScopeFactory.Create())
            {
                // A null result means nothing is stored for the request, which routes to the
                // add-everything branch.
                var existingEnrollmentRequestNextOfKin = FindEnrollmentRequestNextOfKins(enrollmentRequestId, serviceHeader);
                if (existingEnrollmentRequestNextOfKin != null && existingEnrollmentRequestNextOfKin.Any())
                {
                    //Add non-existents
                    var existingNextOfKins = (existingEnrollmentRequestNextOfKin ?? new List<EnrollmentRequestNextOfKinDTO>()).Select(c => { return c; });
                    var incomingNextOfKins = (enrollmentRequestNextOfKinDTOs ?? new List<EnrollmentRequestNextOfKinDTO>()).Select(c => { return c; });

                    #region Behold these

                    var matchedNextOfKins = existingNextOfKins.Intersect(incomingNextOfKins, new EnrollmentRequestNextOfKinDTOEqualityComparer());
                    var nextOfKinsToAdd = incomingNextOfKins.Except(matchedNextOfKins, new EnrollmentRequestNextOfKinDTOEqualityComparer());
                    var nextOfKinsToDelete = existingNextOfKins.Except(matchedNextOfKins, new EnrollmentRequestNextOfKinDTOEqualityComparer());
                    #endregion

                    foreach (var enrollmentRequestNextOfKinDTO in nextOfKinsToAdd)
                    {
                        var addressSignatory = new Address(enrollmentRequestNextOfKinDTO.AddressAddressLine1, enrollmentRequestNextOfKinDTO.AddressAddressLine2, enrollmentRequestNextOfKinDTO.AddressStreet,
                            enrollmentRequestNextOfKinDTO.AddressPostalCode, enrollmentRequestNextOfKinDTO.AddressCity, enrollmentRequestNextOfKinDTO.AddressEmail,
                            enrollmentRequestNextOfKinDTO.AddressLandLine, enrollmentRequestNextOfKinDTO.AddressMobileLine, enrollmentRequestNextOfKinDTO.AddressInternet);

                        EnrollmentRequestNextOfKin nextOfKin = EnrollmentRequestNextOfKinFactory.CreateEnrollmentRequestNextOfKin(enrollmentRequestId, enrollmentRequestNextOfKinDTO.Salutation, enrollmentRequestNextOfKinDTO.FirstName,
                            enrollmentRequestNextOfKinDTO.LastName, enrollmentRequestNextOfKinDTO.BirthDate, (int)enrollmentRequestNextOfKinDTO.EducationLevel,
                            enrollmentRequestNextOfKinDTO.IdentityCardType, enrollmentRequestNextOfKinDTO.IdentityCardNumber, enrollmentRequestNextOfKinDTO.IdentityCardSerialNumber, enrollmentRequestNextOfKinDTO.Gender,
                            enrollmentRequestNextOfKinDTO.Relationship, addressSignatory, enrollmentRequestNextOfKinDTO.NominatedPercentage, enrollmentRequestNextOfKinDTO.VitalStatus, enrollmentRequestNextOfKinDTO.VitalStatusDate, enrollmentRequestNextOfKinDTO.Remarks);
                        nextOfKin.IsNextOfKin = enrollmentRequestNextOfKinDTO.IsNextOfKin;
                        nextOfKin.IsNominee = enrollmentRequestNextOfKinDTO.IsNominee;
                        nextOfKin.IsBenevolentChild = enrollmentRequestNextOfKinDTO.IsBenevolentChild;
                        nextOfKin.IsBenevolentSpouse = enrollmentRequestNextOfKinDTO.IsBenevolentSpouse;
                        _enrollmentRequestNextOfKinRepository.Add(nextOfKin, serviceHeader);
                    }

                    // Remove those that wasn't provided
                    foreach (var enrollmentRequestNextOfKinDTO in nextOfKinsToDelete)
                    {
                        // The stored DTO's Id is reloaded as an entity before Remove, and an Id
                        // with no stored record is skipped.
                        EnrollmentRequestNextOfKin enrollmentRequestNextOfKin = _enrollmentRequestNextOfKinRepository.Get(enrollmentRequestNextOfKinDTO.Id, serviceHeader);
                        if (enrollmentRequestNextOfKin != null)
                        {
                            _enrollmentRequestNextOfKinRepository.Remove(enrollmentRequestNextOfKin, serviceHeader);
                        }
                    }
                }
                else
                {
                    foreach (var enrollmentRequestNextOfKinDTO in enrollmentRequestNextOfKinDTOs ?? new List<EnrollmentRequestNextOfKinDTO>())
                    {
                        var addressSignatory = new Address(enrollmentRequestNextOfKinDTO.AddressAddressLine1, enrollmentRequestNextOfKinDTO.AddressAddressLine2, enrollmentRequestNextOfKinDTO.AddressStreet,
                            enrollmentRequestNextOfKinDTO.AddressPostalCode, enrollmentRequestNextOfKinDTO.AddressCity, enrollmentRequestNextOfKinDTO.AddressEmail,
                            enrollmentRequestNextOfKinDTO.AddressLandLine, enrollmentRequestNextOfKinDTO.AddressMobileLine, enrollmentRequestNextOfKinDTO.AddressInternet);

                        EnrollmentRequestNextOfKin nextOfKin = EnrollmentRequestNextOfKinFactory.CreateEnrollmentRequestNextOfKin(enrollmentRequestId, enrollmentRequestNextOfKinDTO.Salutation, enrollmentRequestNextOfKinDTO.FirstName,
                            enrollmentRequestNextOfKinDTO.LastName, enrollmentRequestNextOfKinDTO.BirthDate, (int)enrollmentRequestNextOfKinDTO.EducationLevel,
                            enrollmentRequestNextOfKinDTO.IdentityCardType, enrollmentRequestNextOfKinDTO.IdentityCardNumber, enrollmentRequestNextOfKinDTO.IdentityCardSerialNumber, enrollmentRequestNextOfKinDTO.Gender,
                            enrollmentRequestNextOfKinDTO.Relationship, addressSignatory, enrollmentRequestNextOfKinDTO.NominatedPercentage, enrollmentRequestNextOfKinDTO.VitalStatus, enrollmentRequestNextOfKinDTO.VitalStatusDate, enrollmentRequestNextOfKinDTO.Remarks);
                        nextOfKin.IsNextOfKin = enrollmentRequestNextOfKinDTO.IsNextOfKin;
                        nextOfKin.IsNominee = enrollmentRequestNextOfKinDTO.IsNominee;
                        nextOfKin.IsBenevolentChild = enrollmentRequestNextOfKinDTO.IsBenevolentChild;
                        nextOfKin.IsBenevolentSpouse = enrollmentRequestNextOfKinDTO.IsBenevolentSpouse;
                        _enrollmentRequestNextOfKinRepository.Add(nextOfKin, serviceHeader);
                    }
                }
                toReturn = scope.SaveChanges(serviceHeader) >= 0;
            }
            return toReturn;
        }

        /// <summary>
        /// The first check step of a request. The request must be Pending or Deferred; Post, Defer
        /// or Reject then moves it to Audited, Deferred or Rejected and stamps remarks, the acting
        /// user and local time. It returns false without saving for a null DTO, an option value
        /// that is not a BatchAuthOption member (say 99), a missing request, or any other status
        /// such as already Audited.
        /// </summary>
        public bool AuditEnrollmentRequest(EnrollmentRequestDTO enrollmentRequestDTO, int batchAuthOption, ServiceHeader serviceHeader)
        {
            if (enrollmentRequestDTO == null || !Enum.IsDefined(typeof(BatchAuthOption), batchAuthOption))
            {
                return false;
            }

            using (var scope = _dbContextScopeFactory.Create())
            {
                var enrollmentRequest = _enrollmentRequestRepository.Get(enrollmentRequestDTO.Id, serviceHeader);
                if (enrollmentRequest == null || !enrollmentRequest.Status.In((byte)BatchStatus.Pending, (byte)BatchStatus.Deferred))
                {
                    return false;
                }

                switch ((BatchAuthOption)batchAuthOption)
                {
                    case BatchAuthOption.Post:
                        enrollmentRequest.Status = (byte)BatchStatus.Audited;
                        enrollmentRequest.AuditRemarks = enrollmentRequestDTO.AuditRemarks;
                        enrollmentRequest.AuditedBy = serviceHeader.ApplicationUserName;
                        // DateTime.Now records server local time, not UTC, and the same applies to
                        // the authorization stamps below.
                        enrollmentRequest.AuditedDate = DateTime.Now;
                        break;
                    case BatchAuthOption.Defer:
                        enrollmentRequest.Status = (byte)BatchStatus.Deferred;
                        enrollmentRequest.AuditRemarks = enrollmentRequestDTO.AuditRemarks;
                        enrollmentRequest.AuditedBy = serviceHeader.ApplicationUserName;
                        enrollmentRequest.AuditedDate = DateTime.Now;
                        break;
                    case BatchAuthOption.Reject:
                        enrollmentRequest.Status = (byte)BatchStatus.Rejected;
                        enrollmentRequest.AuditRemarks = enrollmentRequestDTO.AuditRemarks;
                        enrollmentRequest.AuditedBy = serviceHeader.ApplicationUserName;
                        enrollmentRequest.AuditedDate = DateTime.Now;
                        break;
                }
                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Second step and customer creation. Post sets the request to Posted and, in the same
        /// scope, builds a Customer from the DTO, allocates member and account numbers, adds
        /// payroll numbers and copies next of kin. After a committed Post the customer is reloaded
        /// and finished outside the scope. It returns that customer, or null for invalid input,
        /// wrong status, Defer, Reject or a Post whose save wrote nothing.
        /// </summary>
        public CustomerDTO AuthorizeEnrollmentRequest(EnrollmentRequestDTO enrollmentRequestDTO, int batchAuthOption, int moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            CustomerDTO customerDTO = null;
            if (enrollmentRequestDTO == null || !Enum.IsDefined(typeof(BatchAuthOption), batchAuthOption))
            {
                return customerDTO;
            }

            // commited first serves as the duplicate flag inside the Post branch and then holds
            // the commit result. Only the Post branch can set customerDTO, so Defer and Reject
            // stop after their save.
            bool commited = true;
            string auditRemarks = string.Empty;
            using (var scope = _dbContextScopeFactory.Create())
            {
                var enrollmentRequest = _enrollmentRequestRepository.Get(enrollmentRequestDTO.Id, serviceHeader);
                // Authorization accepts Audited or Deferred, so a Pending request must first pass
                // AuditEnrollmentRequest or the automatic KYC path. The early return leaves the
                // scope without SaveChanges.
                if (enrollmentRequest == null || !enrollmentRequest.Status.In((byte)BatchStatus.Audited, (byte)BatchStatus.Deferred))
                {
                    return null;
                }

                #region Back office - BaNCS

                // Post, Defer and Reject stamp the authorization remarks, acting user and local
                // time in the same way; only the resulting status differs.
                switch ((BatchAuthOption)batchAuthOption)
                {
                    case BatchAuthOption.Post:
                        enrollmentRequest.Status = (byte)BatchStatus.Posted;
                        enrollmentRequest.AuthorizationRemarks = enrollmentRequestDTO.AuthorizationRemarks;
                        enrollmentRequest.AuthorizedBy = serviceHeader.ApplicationUserName;
                        enrollmentRequest.AuthorizedDate = DateTime.Now;
                        break;
                    case BatchAuthOption.Defer:
                        enrollmentRequest.Status = (byte)BatchStatus.Deferred;
                        enrollmentRequest.AuthorizationRemarks = enrollmentRequestDTO.AuthorizationRemarks;
                        enrollmentRequest.AuthorizedBy = serviceHeader.ApplicationUserName;
                        enrollmentRequest.AuthorizedDate = DateTime.Now;
                        break;
                    case BatchAuthOption.Reject:
                        enrollmentRequest.Status = (byte)BatchStatus.Rejected;
                        enrollmentRequest.AuthorizationRemarks = enrollmentRequestDTO.AuthorizationRemarks;
                        enrollmentRequest.AuthorizedBy = serviceHeader.ApplicationUserName;
                        enrollmentRequest.AuthorizedDate = DateTime.Now;
                        break;
                }
                if (batchAuthOption == (int)BatchAuthOption.Post)
                {
                    #region Fix branch

                    // For broker requests, the branch comes from the point-of-sale terminal of the
                    // broker request named by OriginIdentifier, and it overwrites BranchId and
                    // BranchNumberingSeriesId on the caller's DTO. If OriginIdentifier is not a
                    // GUID, TryParse leaves Guid.Empty and that value is looked up. With no
                    // request or terminal found, the caller's branch stays.
                    if ((ChannelType)enrollmentRequest.Origin == ChannelType.Broker)
                    {
                        Guid brokerRequestGuidId = Guid.Empty;
                        Guid.TryParse(enrollmentRequest.OriginIdentifier, out brokerRequestGuidId);
                        BrokerRequestDTO brokerRequestDTO = _brokerRequestAppService.FindBrokerRequest(brokerRequestGuidId, serviceHeader);
                        if (brokerRequestDTO != null && brokerRequestDTO.PointOfSaleTerminalId != null)
                        {
                            PointOfSaleTerminalDTO pointOfSaleTerminalDTO = _pointOfSaleTerminalAppService.FindPointOfSaleTerminal(brokerRequestDTO.PointOfSaleTerminalId.Value, serviceHeader);
                            if (pointOfSaleTerminalDTO != null)
                            {
                                enrollmentRequestDTO.BranchId = pointOfSaleTerminalDTO.BranchId;
                                enrollmentRequestDTO.BranchNumberingSeriesId = pointOfSaleTerminalDTO.BranchNumberingSeriesId;
                            }
                        }
                    }

                    #endregion

                    // The customer is built from the DTO rather than from the stored request, so
                    // whatever the caller passes in becomes the customer's data.
                    var address = new Address(enrollmentRequestDTO.AddressAddressLine1, enrollmentRequestDTO.AddressAddressLine2, enrollmentRequestDTO.AddressStreet,
                        enrollmentRequestDTO.AddressPostalCode, enrollmentRequestDTO.AddressCity, enrollmentRequestDTO.AddressEmail,
                        enrollmentRequestDTO.AddressLandLine, enrollmentRequestDTO.AddressMobileLine, enrollmentRequestDTO.AddressInternet,
                        enrollmentRequestDTO.AddressLocationLongitude, enrollmentRequestDTO.AddressLocationLatitude);

                    var individual = new Individual((int)enrollmentRequestDTO.IndividualType, (int)enrollmentRequestDTO.IndividualGender, (int)enrollmentRequestDTO.IndividualSalutation,
                        enrollmentRequestDTO.IndividualFirstName, enrollmentRequestDTO.IndividualLastName, enrollmentRequestDTO.IndividualBirthDate,
                        (int)enrollmentRequestDTO.IndividualNationality, (int)enrollmentRequestDTO.IndividualIdentityCardType,
                        enrollmentRequestDTO.IndividualIdentityCardNumber, enrollmentRequestDTO.IndividualIdentityCardSerialNumber,
                        (int)enrollmentRequestDTO.IndividualMaritalStatus, (int)enrollmentRequestDTO.IndividualEducationLevel,
                        enrollmentRequestDTO.IndividualEmploymentDesignation, (int)enrollmentRequestDTO.IndividualEmploymentTermsOfService,
                        enrollmentRequestDTO.IndividualEmploymentDate, (int)enrollmentRequestDTO.IndividualDisabilityType,
                        enrollmentRequestDTO.IndividualHudumaNumber, (int)enrollmentRequestDTO.IndividualRetirementAge);

                    var nonIndividual = new NonIndividual(enrollmentRequestDTO.NonIndividualDescription, enrollmentRequestDTO.NonIndividualRegistrationNumber,
                        enrollmentRequestDTO.NonIndividualRegistrationSerialNumber, enrollmentRequestDTO.NonIndividualDateEstablished, enrollmentRequestDTO.NonIndividualMeetingFrequency,
                        (int)enrollmentRequestDTO.NonIndividualMeetingDayOfWeek, enrollmentRequestDTO.NonIndividualMeetingTime,
                        enrollmentRequestDTO.NonIndividualMeetingPlace);

                    var customer = CustomerFactory.CreateCustomer(enrollmentRequestDTO.BranchId, enrollmentRequestDTO.EmployerId, enrollmentRequestDTO.DutyStationId,
                        enrollmentRequestDTO.AdministrativeDivisionId, enrollmentRequestDTO.Id, enrollmentRequestDTO.EmploymentSectorId,
                        enrollmentRequestDTO.RelationshipManagerId, enrollmentRequestDTO.MembershipClassId, enrollmentRequestDTO.ElectoralZoneId, null,
                        enrollmentRequestDTO.PersonalFileNumber, enrollmentRequestDTO.PersonalIdentificationNumber, individual, nonIndividual, address,
                        enrollmentRequestDTO.EnrollmentDate, enrollmentRequestDTO.RecruitedBy, enrollmentRequestDTO.Remarks);

                    customer.PassportImageId = enrollmentRequestDTO.PassportImageId;
                    customer.SignatureImageId = enrollmentRequestDTO.SignatureImageId;
                    customer.IdentityCardBackSideImageId = enrollmentRequestDTO.IdentityCardBackSideImageId;
                    customer.IdentityCardFrontSideImageId = enrollmentRequestDTO.IdentityCardFrontSideImageId;
                    customer.Origin = enrollmentRequestDTO.Origin;
                    customer.OriginIdentifier = enrollmentRequestDTO.OriginIdentifier;
                    customer.MonthlyContribution = enrollmentRequestDTO.MonthlyContribution;
                    // RecordStatus is set to Approved directly, so this flow has no separate
                    // customer approval step.
                    customer.RecordStatus = (byte)Infrastructure.Crosscutting.Framework.Utils.RecordStatus.Approved;

                    //Disallow if identity card number is not unique for individual customer type
                    switch ((CustomerType)enrollmentRequestDTO.MembershipClassCustomerType)
                    {
                        // This duplicate check runs against existing customers, not requests.
                        // Individual customers are matched by identity card number using the
                        // configured SqlTextSearchMode, and other types by registration number. A
                        // hit clears commited and builds a message that lists the matching
                        // numbers, for example "Sorry, but Identity Card Number '123' has already
                        // been assigned to 123,123!" for two matches.
                        case CustomerType.IndividualCustomer:
                            if (!string.IsNullOrWhiteSpace(customer.Individual.IdentityCardNumber))
                            {
                                ISpecification<Customer> specification = CustomerSpecifications.ActiveCustomerIndividualIdentityCardNumber(customer.Individual.IdentityCardNumber, _serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).SqlTextSearchMode, true);
                                List<Customer> customers = _customerRepository.AllMatching(specification, serviceHeader);
                                if (customers != null && customers.Any())
                                {
                                    commited = false;
                                    auditRemarks = string.Format("Sorry, but Identity Card Number '{0}' has already been assigned to {1}!", customer.Individual.IdentityCardNumber, string.Join(",", customers.Select(x => x.Individual.IdentityCardNumber)));
                                }
                            }
                            break;

                        case CustomerType.NonIndividualCustomer:
                        case CustomerType.IndividualNonCustomer:
                        case CustomerType.NonIndividualNonCustomer:
                            if (!string.IsNullOrWhiteSpace(customer.NonIndividual.RegistrationNumber))
                            {
                                ISpecification<Customer> specification = CustomerSpecifications.ActiveCustomerNonIndividualRegistrationNumber(customer.NonIndividual.RegistrationNumber);
                                List<Customer> customers = _customerRepository.AllMatching(specification, serviceHeader);
                                if (customers != null && customers.Any())
                                {
                                    commited = false;
                                    auditRemarks = string.Format("Sorry, but Registration Number '{0}' has already been assigned to {1}!", customer.NonIndividual.RegistrationNumber, string.Join(",", customers.Select(x => x.NonIndividual.RegistrationNumber)));
                                }
                            }
                            break;
                    }
                    if (!commited)
                    {
                        // The throw happens before SaveChanges, so neither the Posted status nor
                        // the customer is saved by this scope.
                        throw new InvalidOperationException(auditRemarks);
                    }

                    // The member number and account number come from different series: the
                    // membership class series and the branch series. Each is allocated with a key
                    // of full name, identification number and a suffix, such as "NAME:ID:MNO" and
                    // "NAME:ID:ACCNO". A null allocation leaves that number unset instead of
                    // failing, and the account number is stored as text.
                    var branchNumberingSeriesEntryMember = _numberingSeriesAppService.AllocateNumberingSeriesEntry(enrollmentRequestDTO.MembershipClassNumberingSeriesId, string.Concat(enrollmentRequestDTO.FullName, ":", enrollmentRequestDTO.IdentificationNumber, ":MNO"), serviceHeader);
                    if (branchNumberingSeriesEntryMember != null)
                    {
                        customer.MemberNumber = branchNumberingSeriesEntryMember.SequentialNumber;
                    }

                    var branchNumberingSeriesEntryAccount = _numberingSeriesAppService.AllocateNumberingSeriesEntry(enrollmentRequestDTO.BranchNumberingSeriesId, string.Concat(enrollmentRequestDTO.FullName, ":", enrollmentRequestDTO.IdentificationNumber, ":ACCNO"), serviceHeader);
                    if (branchNumberingSeriesEntryAccount != null)
                    {
                        customer.AccountNumber = branchNumberingSeriesEntryAccount.SequentialNumber.ToString();
                    }
                    _customerRepository.Add(customer, serviceHeader);

                    //Get existing payroll number type
                    if (!string.IsNullOrWhiteSpace(enrollmentRequestDTO.PayrollNumbers))
                    {
                        var payrollNumberTypeId = default(Guid?);
                        // Payroll numbers are added only under the cached default type; if there
                        // is none, the whole list is skipped.
                        var payrollNumberTypeDTO = _payrollNumberAppService.FindCachedDefaultPayrollNumberType(serviceHeader);
                        if (payrollNumberTypeDTO != null)
                        {
                            payrollNumberTypeId = payrollNumberTypeDTO.Id;
                        }
                        if (payrollNumberTypeId.HasValue)
                        {
                            // The payroll numbers arrive as one string split on '|', ':', ',' or
                            // ';', so "P1|P2;P3" gives three numbers. Each is added for the new
                            // customer unless a record with that type and reference already
                            // exists. Split keeps empty pieces, as in "P1,,P2", and checks them
                            // like any other.
                            string[] payrollNumbers = enrollmentRequestDTO.PayrollNumbers.Split(new char[] { '|', ':', ',', ';' });
                            if (payrollNumbers.Length > 0)
                            {
                                foreach (var payrollNumber in payrollNumbers)
                                {
                                    var validationSpecification = PayrollNumberSpecifications.PayrollNumberWithNumberTypeAndReference(payrollNumberTypeId, payrollNumber);
                                    if (_payrollNumberRepository.AllMatchingCount(validationSpecification, serviceHeader) == 0)
                                    {
                                        var payrollNumberToAdd = PayrollNumberFactory.CreatePayrollNumber(customer.Id, payrollNumberTypeId, null, payrollNumber, null);
                                        _payrollNumberRepository.Add(payrollNumberToAdd, serviceHeader);
                                    }
                                }
                            }
                        }
                    }

                    //Attach next of kins - by now this exists
                    var enrollmentRequestNextOfKinDTOs = FindEnrollmentRequestNextOfKins(enrollmentRequestDTO.Id, serviceHeader);
                    // Next of kin are copied from the request's stored children into new NextOfKin
                    // records keyed by the customer Id. Signatories are not copied here; they are
                    // passed to the channel setup call after the commit instead.
                    if (enrollmentRequestNextOfKinDTOs != null && enrollmentRequestNextOfKinDTOs.Any())
                    {
                        foreach (var enrollmentRequestNextOfKinDTO in enrollmentRequestNextOfKinDTOs)
                        {
                            var nextOfKinAddress = new Address(enrollmentRequestNextOfKinDTO.AddressAddressLine1, enrollmentRequestNextOfKinDTO.AddressAddressLine2, enrollmentRequestNextOfKinDTO.AddressStreet,
                                enrollmentRequestNextOfKinDTO.AddressPostalCode, enrollmentRequestNextOfKinDTO.AddressCity, enrollmentRequestNextOfKinDTO.AddressEmail,
                                enrollmentRequestNextOfKinDTO.AddressLandLine, enrollmentRequestNextOfKinDTO.AddressMobileLine, enrollmentRequestNextOfKinDTO.AddressInternet);

                            var nextOfKin = NextOfKinFactory.CreateNextOfKin(customer.Id, enrollmentRequestNextOfKinDTO.Salutation, enrollmentRequestNextOfKinDTO.FirstName,
                                enrollmentRequestNextOfKinDTO.LastName, enrollmentRequestNextOfKinDTO.BirthDate, (int)enrollmentRequestNextOfKinDTO.EducationLevel,
                                enrollmentRequestNextOfKinDTO.IdentityCardType, enrollmentRequestNextOfKinDTO.IdentityCardNumber, enrollmentRequestNextOfKinDTO.IdentityCardSerialNumber, enrollmentRequestNextOfKinDTO.Gender,
                                enrollmentRequestNextOfKinDTO.Relationship, nextOfKinAddress, enrollmentRequestNextOfKinDTO.NominatedPercentage, enrollmentRequestNextOfKinDTO.VitalStatus, enrollmentRequestNextOfKinDTO.VitalStatusDate, enrollmentRequestNextOfKinDTO.Remarks);
                            nextOfKin.IsNextOfKin = enrollmentRequestNextOfKinDTO.IsNextOfKin;
                            nextOfKin.IsNominee = enrollmentRequestNextOfKinDTO.IsNominee;
                            nextOfKin.IsBenevolentChild = enrollmentRequestNextOfKinDTO.IsBenevolentChild;
                            nextOfKin.IsBenevolentSpouse = enrollmentRequestNextOfKinDTO.IsBenevolentSpouse;
                            _nextOfKinRepository.Add(nextOfKin, serviceHeader);
                        }
                    }
                    // Success here needs at least one written row. Only then is a DTO holding just
                    // the new Id created, to be reloaded after the scope closes.
                    commited = scope.SaveChanges(serviceHeader) > 0;
                    if (commited)
                    {
                        customerDTO = new CustomerDTO() { Id = customer.Id };
                    }
                }
                #endregion
                else
                {
                    // Defer and Reject change only the request row, and commited shows whether
                    // anything was written. customerDTO stays null, so the post-processing below
                    // is skipped.
                    commited = scope.SaveChanges(serviceHeader) > 0;
                }
            }

            if (commited && customerDTO != null)
            {
                //Load customer
                customerDTO = FindCustomer(customerDTO.Id, serviceHeader);
                // The reload goes through FindCustomer's read-only projection, which provides
                // fields this method reads next, such as FormattedMemberNumber,
                // MembershipClassCustomerType and the membership class alert setting.
                if (customerDTO != null)
                {
                    //Generate customer references and store customer
                    UpdateCustomerReferenceFields(customerDTO, serviceHeader);

                    #region Sync back office reference numbers

                    // The formatted member number goes to an external service keyed by
                    // OriginIdentifier: individual types update a member number, and
                    // non-individual types a group code. ThirdPartySalesPersonnel and
                    // OtherThirdPartyChannel each use their own service, and other origins skip
                    // this step.
                    if (enrollmentRequestDTO.Origin == (int)ChannelType.ThirdPartySalesPersonnel)
                    {
                        switch ((CustomerType)customerDTO.MembershipClassCustomerType)
                        {
                            case CustomerType.IndividualCustomer:
                            case CustomerType.IndividualNonCustomer:
                                _case360AppService.UpdateMemberNumber(enrollmentRequestDTO.OriginIdentifier, customerDTO.FormattedMemberNumber, serviceHeader);
                                break;
                            case CustomerType.NonIndividualCustomer:
                            case CustomerType.NonIndividualNonCustomer:
                                _case360AppService.UpdateGroupCode(enrollmentRequestDTO.OriginIdentifier, customerDTO.FormattedMemberNumber, serviceHeader);
                                break;
                        }
                    }
                    else if (enrollmentRequestDTO.Origin == (int)ChannelType.OtherThirdPartyChannel)
                    {
                        switch ((CustomerType)customerDTO.MembershipClassCustomerType)
                        {
                            case CustomerType.IndividualCustomer:
                            case CustomerType.IndividualNonCustomer:
                                _alfrescoAppService.UpdateMemberNumber(enrollmentRequestDTO.OriginIdentifier, customerDTO.FormattedMemberNumber, serviceHeader);
                                break;
                            case CustomerType.NonIndividualCustomer:
                            case CustomerType.NonIndividualNonCustomer:
                                _alfrescoAppService.UpdateGroupCode(enrollmentRequestDTO.OriginIdentifier, customerDTO.FormattedMemberNumber, serviceHeader);
                                break;
                        }
                    }
                    #endregion

                    #region Sync other required activities

                    // Channel and product setup needs a membership class. Without one, the
                    // signatory hand-off, product and debit-type setup and the new-member alert
                    // are all skipped.
                    if (customerDTO.MembershipClassId != null)
                    {
                        var signatoryDTOs = FindEnrollmentRequestSignatories(enrollmentRequestDTO.Id, serviceHeader);

                        var customerProductInfoDTO = _membershipClassAppService.FindAttachedProducts(customerDTO.MembershipClassId.Value, serviceHeader, true);
                        var debitTypeDTOs = _membershipClassAppService.FindDebitTypes(customerDTO.MembershipClassId.Value, serviceHeader);
                        var membershipClassAlternateChannelDTOs = _membershipClassAppService.FindMembershipClassAlternateChannels(customerDTO.MembershipClassId.Value, serviceHeader);
                        // The caller's moduleNavigationItemCode is forwarded here, so automatic
                        // authorization passes DefaultModuleNavigationItemCode through to the
                        // channel setup.
                        _alternateChannelActivationRequestAppService.SyncMandatoryCustomerEnrollmentSpecifications(customerDTO, customerProductInfoDTO, debitTypeDTOs, membershipClassAlternateChannelDTOs, signatoryDTOs, moduleNavigationItemCode, serviceHeader);

                        //Send new member SMS alert messages
                        if (customerDTO.MembershipClassEnableMembershipTextAlerts)
                        {
                            var queueDTO = new QueueDTO()
                            {
                                RecordId = customerDTO.Id,
                                AppDomainName = serviceHeader.ApplicationDomainName,
                                AccountAlertTrigger = (int)AccountAlertTrigger.NewMemberRegistered
                            };
                            // The alert is queued only when the membership class enables text
                            // alerts, with the customer Id as the record and NewMemberRegistered
                            // as the trigger.
                            _brokerService.ProcessCustomerCreationAccountAlerts(DMLCommand.Create, serviceHeader, queueDTO);
                        }
                    }

                    #endregion

                    #region Conversion - Mobile to bank

                    //Select by incoming TransID
                    if (enrollmentRequestDTO.Origin == (int)ChannelType.Broker)
                    {
                        //Attempt probable transaction posting to generate DR INCOMING TERMINAL CashAtBankAccount and CR MEMBER DEPOSITS by alternate channel activation request
                        if (!enrollmentRequestDTO.BypassMpesaKYCValidation)
                        {
                            // Only broker requests that did not bypass mobile verification queue a
                            // posting. The customer Id is the record and the TransID is the
                            // payload, so later processing can find both the transaction and the
                            // new customer.
                            var queueDTO = new QueueDTO()
                            {
                                RecordId = customerDTO.Id,
                                Payload = enrollmentRequestDTO.TransID,
                                AppDomainName = serviceHeader.ApplicationDomainName,
                                ApplicationUserName = serviceHeader.ApplicationUserName
                            };
                            _brokerService.ProcessBrokerEnrollmentRequestMobileToBankPosting(DMLCommand.Create, serviceHeader, queueDTO);
                        }
                    }
                    #endregion
                }
            }
            return customerDTO;
        }

        /// <summary>
        /// Loads one request, computes its OverallScore and lets the document proxy add links
        /// before returning; it returns null for an unknown Id. The private
        /// AuthorizeEnrollmentRequest compares the OverallScore computed here with the class
        /// threshold.
        /// </summary>
        public EnrollmentRequestDTO FindEnrollmentRequest(Guid enrollmentRequestId, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                EnrollmentRequest enrollmentRequest = _enrollmentRequestRepository.Get(enrollmentRequestId, serviceHeader);
                if (enrollmentRequest != null)
                {
                    var enrollmentRequestDTO = enrollmentRequest.ProjectedAs<EnrollmentRequestDTO>();
                    enrollmentRequestDTO.ComputeOverallScore();

                    //Allocate edms boxes
                    _edmsProxyService.BuildEdmsUrl(serviceHeader, enrollmentRequestDTO);
                    return enrollmentRequestDTO;
                }
                return null;
            }
        }

        /// <summary>
        /// Pages the requests that match a date range, free text and filter code, ordered by
        /// SequentialId, and adds scores and document links for each page. It returns null only
        /// when the repository returns no paged collection at all.
        /// </summary>
        public PageCollectionInfo<EnrollmentRequestDTO> FindEnrollmentRequests(DateTime startDate, DateTime endDate, string text, int enrollmentRequestFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = EnrollmentRequestSpecifications.EnrollmentRequestFullText(startDate, endDate, text, enrollmentRequestFilter);

                List<string> orderBy = new List<string>() { "SequentialId" };
                var enrollmentRequestPagedCollection = _enrollmentRequestRepository.AllMatchingPaged(specification, pageIndex, pageSize, orderBy, true, serviceHeader);

                if (enrollmentRequestPagedCollection != null)
                {
                    List<EnrollmentRequestDTO> enrollmentRequestDTOs = enrollmentRequestPagedCollection.PageCollection.ProjectedAsCollection<EnrollmentRequestDTO>();
                    int itemsCount = enrollmentRequestPagedCollection.ItemsCount;
                    PageCollectionInfo<EnrollmentRequestDTO> toReturn = new PageCollectionInfo<EnrollmentRequestDTO>() { PageCollection = enrollmentRequestDTOs, ItemsCount = itemsCount };
                    toReturn.ComputeOverallScore();

                    //Allocate edms boxes
                    _edmsProxyService.BuildEdmsUrl(serviceHeader, toReturn.PageCollection.ExtendedToArray());

                    return toReturn;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns null, not an empty list, when no request matches. matchExtact is passed
        /// unchanged to the specification, as the duplicate checks do with true.
        /// </summary>
        public List<EnrollmentRequestDTO> FindEnrollmentRequestsByIdentityCardNumber(string identityCardNumber, bool matchExtact, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = EnrollmentRequestSpecifications.EnrollmentRequestIndividualIdentityCardNumber(identityCardNumber, matchExtact);
                List<EnrollmentRequest> enrollmentRequests = _enrollmentRequestRepository.AllMatching(specification, serviceHeader);
                if (enrollmentRequests != null && enrollmentRequests.Any())
                {
                    List<EnrollmentRequestDTO> enrollmentRequestDTOs = enrollmentRequests.ProjectedAsCollection<EnrollmentRequestDTO>();
                    enrollmentRequestDTOs.ComputeOverallScore();

                    //Allocate edms boxes
                    _edmsProxyService.BuildEdmsUrl(serviceHeader, enrollmentRequestDTOs.ExtendedToArray());

                    return enrollmentRequestDTOs;
                }
                return null;
            }
        }

        /// <summary>
        /// Looks a request up by TransID and returns only the first match. If several requests
        /// share a TransID, which one comes first depends on the order the repository returns them
        /// in.
        /// </summary>
        public EnrollmentRequestDTO FindEnrollmentRequest(string transId, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = EnrollmentRequestSpecifications.EnrollmentRequestTransID(transId);
                List<EnrollmentRequest> enrollmentRequests = _enrollmentRequestRepository.AllMatching(specification, serviceHeader);
                if (enrollmentRequests != null && enrollmentRequests.Any())
                {
                    var enrollmentRequestDTO = enrollmentRequests.FirstOrDefault().ProjectedAs<EnrollmentRequestDTO>();
                    enrollmentRequestDTO.ComputeOverallScore();

                    //Allocate edms boxes
                    _edmsProxyService.BuildEdmsUrl(serviceHeader, enrollmentRequestDTO);

                    return enrollmentRequestDTO;
                }
                return null;
            }
        }

        /// <summary>
        /// Adds one signatory under the DTO's EnrollmentRequestId and returns it as saved. A null
        /// DTO returns null without opening a scope.
        /// </summary>
        public EnrollmentRequestSignatoryDTO AddNewEnrollmentRequestSignatory(EnrollmentRequestSignatoryDTO enrollmentRequestSignatoryDTO, ServiceHeader serviceHeader)
        {
            if (enrollmentRequestSignatoryDTO != null)
            {
                using (var scope = _dbContextScopeFactory.Create())
                {
                    //Create value objects
                    var address = new Address(enrollmentRequestSignatoryDTO.AddressAddressLine1, enrollmentRequestSignatoryDTO.AddressAddressLine2, enrollmentRequestSignatoryDTO.AddressStreet,
                        enrollmentRequestSignatoryDTO.AddressPostalCode, enrollmentRequestSignatoryDTO.AddressCity, enrollmentRequestSignatoryDTO.AddressEmail,
                        enrollmentRequestSignatoryDTO.AddressLandLine, enrollmentRequestSignatoryDTO.AddressMobileLine, enrollmentRequestSignatoryDTO.AddressInternet);

                    //Create domain object
                    var enrollmentRequestSignatory = EnrollmentRequestSignatoryFactory.CreateEnrollmentRequestSignatory(enrollmentRequestSignatoryDTO.EnrollmentRequestId, enrollmentRequestSignatoryDTO.Salutation,
                        enrollmentRequestSignatoryDTO.FirstName, enrollmentRequestSignatoryDTO.LastName, enrollmentRequestSignatoryDTO.IdentityCardType, enrollmentRequestSignatoryDTO.IdentityCardNumber,
                        enrollmentRequestSignatoryDTO.Gender, enrollmentRequestSignatoryDTO.Relationship, address, enrollmentRequestSignatoryDTO.Remarks);

                    _enrollmentRequestSignatoryRepository.Add(enrollmentRequestSignatory, serviceHeader);
                    scope.SaveChanges(serviceHeader);
                    return enrollmentRequestSignatory.ProjectedAs<EnrollmentRequestSignatoryDTO>();
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Deletes the listed signatories by Id, skipping empty Ids and Ids with no stored record,
        /// and saves once at the end. Only a null list returns false; an empty list still saves and
        /// returns true.
        /// </summary>
        public bool RemoveEnrollmentRequestSignatories(List<EnrollmentRequestSignatoryDTO> enrollmentRequestSignatoryDTOs, ServiceHeader serviceHeader)
        {
            if (enrollmentRequestSignatoryDTOs == null)
            {
                return false;
            }

            using (var scope = _dbContextScopeFactory.Create())
            {
                foreach (var enrollmentRequestSignatoryDTO in enrollmentRequestSignatoryDTOs)
                {
                    if (enrollmentRequestSignatoryDTO.Id != Guid.Empty)
                    {
                        var enrollmentRequestSignatory = _enrollmentRequestSignatoryRepository.Get(enrollmentRequestSignatoryDTO.Id, serviceHeader);
                        if (enrollmentRequestSignatory != null)
                        {
                            _enrollmentRequestSignatoryRepository.Remove(enrollmentRequestSignatory, serviceHeader);
                        }
                    }
                }
                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Returns every signatory of a request as DTOs. It returns null for an empty request id or
        /// when there are none, and UpdateEnrollmentRequestSignatories treats that null as nothing
        /// stored.
        /// </summary>
        public List<EnrollmentRequestSignatoryDTO> FindEnrollmentRequestSignatories(Guid enrollmentRequestId, ServiceHeader serviceHeader)
        {
            if (enrollmentRequestId != Guid.Empty)
            {
                using (var scope = _dbContextScopeFactory.CreateReadOnly())
                {
                    var specification = EnrollmentRequestSignatorySpecifications.EnrollmentRequestSignatoryWithEnrollmentRequestId(enrollmentRequestId);
                    var orderBy = new List<string>();
                    orderBy.Add("SequentialId");
                    var enrollmentRequestSignatories = _enrollmentRequestSignatoryRepository.AllMatching(specification, serviceHeader);

                    if (enrollmentRequestSignatories != null && enrollmentRequestSignatories.Any())
                    {
                        return enrollmentRequestSignatories.ProjectedAsCollection<EnrollmentRequestSignatoryDTO>();
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Paged variant. It returns null for an empty request id or a null paged result, and
        /// ItemsCount carries the total across all pages.
        /// </summary>
        public PageCollectionInfo<EnrollmentRequestSignatoryDTO> FindEnrollmentRequestSignatories(Guid enrollmentRequestId, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            if (enrollmentRequestId != Guid.Empty)
            {
                using (var scope = _dbContextScopeFactory.CreateReadOnly())
                {
                    var specification = EnrollmentRequestSignatorySpecifications.EnrollmentRequestSignatoryWithEnrollmentRequestId(enrollmentRequestId);
                    List<string> orderBy = new List<string>() { "SequentialId" };
                    var enrollmentRequestSignatoriesPagedCollection = _enrollmentRequestSignatoryRepository.AllMatchingPaged(specification, pageIndex, pageSize, orderBy, true, serviceHeader);

                    if (enrollmentRequestSignatoriesPagedCollection != null)
                    {
                        List<EnrollmentRequestSignatoryDTO> enrollmentRequestSignatoryDTOs = enrollmentRequestSignatoriesPagedCollection.PageCollection.ProjectedAsCollection<EnrollmentRequestSignatoryDTO>();
                        int itemsCount = enrollmentRequestSignatoriesPagedCollection.ItemsCount;
                        return new PageCollectionInfo<EnrollmentRequestSignatoryDTO>() { PageCollection = enrollmentRequestSignatoryDTOs, ItemsCount = itemsCount };
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Adds one next of kin under the DTO's EnrollmentRequestId, copies the four role flags,
        /// and returns it as saved. A null DTO returns null without opening a scope.
        /// </summary>
        public EnrollmentRequestNextOfKinDTO AddNewEnrollmentRequestNextOfKin(EnrollmentRequestNextOfKinDTO enrollmentRequestNextOfKinDTO, ServiceHeader serviceHeader)
        {
            if (enrollmentRequestNextOfKinDTO != null)
            {
                using (var scope = _dbContextScopeFactory.Create())
                {
                    //Create value objects
                    var address = new Address(enrollmentRequestNextOfKinDTO.AddressAddressLine1, enrollmentRequestNextOfKinDTO.AddressAddressLine2, enrollmentRequestNextOfKinDTO.AddressStreet,
                        enrollmentRequestNextOfKinDTO.AddressPostalCode, enrollmentRequestNextOfKinDTO.AddressCity, enrollmentRequestNextOfKinDTO.AddressEmail,
                        enrollmentRequestNextOfKinDTO.AddressLandLine, enrollmentRequestNextOfKinDTO.AddressMobileLine, enrollmentRequestNextOfKinDTO.AddressInternet);

                    //Create domain object
                    var enrollmentRequestNextOfKin = EnrollmentRequestNextOfKinFactory.CreateEnrollmentRequestNextOfKin(enrollmentRequestNextOfKinDTO.EnrollmentRequestId, enrollmentRequestNextOfKinDTO.Salutation,
                        enrollmentRequestNextOfKinDTO.FirstName, enrollmentRequestNextOfKinDTO.LastName, enrollmentRequestNextOfKinDTO.BirthDate, (int)enrollmentRequestNextOfKinDTO.EducationLevel,
                        enrollmentRequestNextOfKinDTO.IdentityCardType, enrollmentRequestNextOfKinDTO.IdentityCardNumber, enrollmentRequestNextOfKinDTO.IdentityCardSerialNumber, enrollmentRequestNextOfKinDTO.Gender,
                        enrollmentRequestNextOfKinDTO.Relationship, address, enrollmentRequestNextOfKinDTO.NominatedPercentage, enrollmentRequestNextOfKinDTO.VitalStatus, enrollmentRequestNextOfKinDTO.VitalStatusDate, enrollmentRequestNextOfKinDTO.Remarks);
                    enrollmentRequestNextOfKin.IsNextOfKin = enrollmentRequestNextOfKinDTO.IsNextOfKin;
                    enrollmentRequestNextOfKin.IsNominee = enrollmentRequestNextOfKinDTO.IsNominee;
                    enrollmentRequestNextOfKin.IsBenevolentChild = enrollmentRequestNextOfKinDTO.IsBenevolentChild;
                    enrollmentRequestNextOfKin.IsBenevolentSpouse = enrollmentRequestNextOfKinDTO.IsBenevolentSpouse;

                    _enrollmentRequestNextOfKinRepository.Add(enrollmentRequestNextOfKin, serviceHeader);
                    scope.SaveChanges(serviceHeader);
                    return enrollmentRequestNextOfKin.ProjectedAs<EnrollmentRequestNextOfKinDTO>();
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Same contract as RemoveEnrollmentRequestSignatories: empty or unknown Ids are skipped,
        /// and only a null list returns false.
        /// </summary>
        public bool RemoveEnrollmentRequestNextOfKins(List<EnrollmentRequestNextOfKinDTO> enrollmentRequestNextOfKinDTOs, ServiceHeader serviceHeader)
        {
            if (enrollmentRequestNextOfKinDTOs == null)
            {
                return false;
            }

            using (var scope = _dbContextScopeFactory.Create())
            {
                foreach (var enrollmentRequestNextOfKinDTO in enrollmentRequestNextOfKinDTOs)
                {
                    if (enrollmentRequestNextOfKinDTO.Id != Guid.Empty)
                    {
                        var enrollmentRequestNextOfKin = _enrollmentRequestNextOfKinRepository.Get(enrollmentRequestNextOfKinDTO.Id, serviceHeader);
                        if (enrollmentRequestNextOfKin != null)
                        {
                            _enrollmentRequestNextOfKinRepository.Remove(enrollmentRequestNextOfKin, serviceHeader);
                        }
                    }
                }
                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Returns the request's next of kin, or null for an empty id or none stored. Both
        /// UpdateEnrollmentRequestNextOfKins and the public AuthorizeEnrollmentRequest rely on that
        /// null meaning "none".
        /// </summary>
        public List<EnrollmentRequestNextOfKinDTO> FindEnrollmentRequestNextOfKins(Guid enrollmentRequestId, ServiceHeader serviceHeader)
        {
            if (enrollmentRequestId != Guid.Empty)
            {
                using (var scope = _dbContextScopeFactory.CreateReadOnly())
                {
                    var specification = EnrollmentRequestNextOfKinSpecifications.EnrollmentRequestNextOfKinWithEnrollmentRequestId(enrollmentRequestId);
                    var orderBy = new List<string>();
                    orderBy.Add("SequentialId");
                    var enrollmentRequestSignatories = _enrollmentRequestNextOfKinRepository.AllMatching(specification, serviceHeader);

                    if (enrollmentRequestSignatories != null && enrollmentRequestSignatories.Any())
                    {
                        return enrollmentRequestSignatories.ProjectedAsCollection<EnrollmentRequestNextOfKinDTO>();
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Paged variant for next of kin, with the same null rules as the signatory page method.
        /// </summary>
        public PageCollectionInfo<EnrollmentRequestNextOfKinDTO> FindEnrollmentRequestNextOfKins(Guid enrollmentRequestId, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            if (enrollmentRequestId != Guid.Empty)
            {
                using (var scope = _dbContextScopeFactory.CreateReadOnly())
                {
                    var specification = EnrollmentRequestNextOfKinSpecifications.EnrollmentRequestNextOfKinWithEnrollmentRequestId(enrollmentRequestId);
                    List<string> orderBy = new List<string>() { "SequentialId" };
                    var enrollmentRequestNextOfKinsPagedCollection = _enrollmentRequestNextOfKinRepository.AllMatchingPaged(specification, pageIndex, pageSize, orderBy, true, serviceHeader);

                    if (enrollmentRequestNextOfKinsPagedCollection != null)
                    {
                        List<EnrollmentRequestNextOfKinDTO> enrollmentRequestNextOfKinDTOs = enrollmentRequestNextOfKinsPagedCollection.PageCollection.ProjectedAsCollection<EnrollmentRequestNextOfKinDTO>();
                        int itemsCount = enrollmentRequestNextOfKinsPagedCollection.ItemsCount;
                        return new PageCollectionInfo<EnrollmentRequestNextOfKinDTO>() { PageCollection = enrollmentRequestNextOfKinDTOs, ItemsCount = itemsCount };
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Applies a mobile-to-bank transaction to the first request with the same TransID whose
        /// consumer-to-business payload is not yet verified, then tries automatic authorization. It
        /// returns true only when a request was updated and saved. For example, if R1 (already Yes)
        /// and R2 (not Yes) share the TransID, R1 is skipped and only R2 is updated.
        /// </summary>
        public bool SyncMobileToBankRequest(MobileToBankRequestDTO mobileToBankRequestDTO, ServiceHeader serviceHeader)
        {
            Guid? enrollmentRequestId = default(Guid?);
            if (mobileToBankRequestDTO != null)
            {
                using (var scope = _dbContextScopeFactory.Create())
                {
                    //Select by incoming TransID
                    var specification = EnrollmentRequestSpecifications.EnrollmentRequestTransID(mobileToBankRequestDTO.TransID);
                    var enrollmentRequests = _enrollmentRequestRepository.AllMatching(specification, serviceHeader);
                    if (enrollmentRequests != null && enrollmentRequests.Any())
                    {
                        foreach (var enrollmentRequest in enrollmentRequests)
                        {
                            //Avoid updating existing values
                            if (enrollmentRequest.ConsumerToBusinessPayload.Status != (byte)VerificationStatus.Yes)
                            {
                                // The request is loaded again by Id before it is changed, and a
                                // null result ends the loop without updating anything.
                                var existingEnrollmentRequest = _enrollmentRequestRepository.Get(enrollmentRequest.Id, serviceHeader);
                                if (existingEnrollmentRequest == null)
                                {
                                    break;
                                }

                                // The score compares the uppercased "FirstName LastName" with the
                                // uppercased KYC text; first name X and last name Y give "X Y". A
                                // null KYCInfo is scored as an empty string, while the raw KYCInfo
                                // is still stored in the payload.
                                var cummulativeIndividualName = existingEnrollmentRequest.Individual.FirstName + " " + existingEnrollmentRequest.Individual.LastName;
                                cummulativeIndividualName = cummulativeIndividualName.ToUpperInvariant();
                                var kyc = mobileToBankRequestDTO.KYCInfo ?? "";
                                kyc = kyc.ToUpperInvariant();
                                var levenshteinScorePercentage = UberUtil.ComputeLevenshteinScore(cummulativeIndividualName, kyc);
                                // The payload is replaced whole. It gets status Yes, the
                                // transaction fields, the mobile-to-bank record Id, both compared
                                // strings and the score, so the private AuthorizeEnrollmentRequest
                                // later reads ConsumerToBusinessPayloadStatus as Yes.
                                existingEnrollmentRequest.ConsumerToBusinessPayload = new ConsumerToBusinessPayload((byte)VerificationStatus.Yes,
                                    mobileToBankRequestDTO.MSISDN, mobileToBankRequestDTO.BusinessShortCode, mobileToBankRequestDTO.TransID, mobileToBankRequestDTO.TransAmount,
                                    mobileToBankRequestDTO.TransTime, mobileToBankRequestDTO.BillRefNumber, mobileToBankRequestDTO.KYCInfo, mobileToBankRequestDTO.Id, cummulativeIndividualName,
                                    kyc, levenshteinScorePercentage);
                                if (scope.SaveChanges(serviceHeader) >= 0)
                                {
                                    enrollmentRequestId = existingEnrollmentRequest.Id;
                                }
                                // This break stops after the first unverified request whether or
                                // not the save succeeded, so each call updates at most one
                                // request.
                                break;
                            }
                        }
                    }
                }
                //Authorize the record if yes
                if (enrollmentRequestId != null)
                {
                    // Authorization runs after the scope is disposed, so it reloads the request
                    // and sees the saved, verified payload.
                    AuthorizeEnrollmentRequest(enrollmentRequestId.Value, serviceHeader);
                }
            }
            return enrollmentRequestId.HasValue;
        }

        /// <summary>
        /// Stores a population-register response on a request and tries automatic authorization.
        /// Nothing happens and false is returned when the request is missing, the response is null
        /// or ErrorResponse holds text.
        /// </summary>
        public bool SyncAdhocPopulationRegisterQueryResponse(Guid enrollmentRequestId, AdhocPopulationRegisterQueryDTO adhocPopulationRegisterQueryDTO, ServiceHeader serviceHeader)
        {
            bool authorized = false;
            var enrollmentRequestDTO = FindEnrollmentRequest(enrollmentRequestId, serviceHeader);

            if (enrollmentRequestDTO != null && adhocPopulationRegisterQueryDTO != null && string.IsNullOrWhiteSpace(adhocPopulationRegisterQueryDTO.ErrorResponse))
            {
                using (var scope = _dbContextScopeFactory.Create())
                {
                    var existingEnrollmentRequest = _enrollmentRequestRepository.Get(enrollmentRequestId, serviceHeader);
                    if (existingEnrollmentRequest != null)
                    {
                        // Both sides join name, identity number and year of birth with spaces and
                        // are uppercased before scoring. The register side joins first, other and
                        // surname separately, so a missing other name leaves a double space, as in
                        // "A  B 1 1990" compared with "A B 1 1990", which lowers the score.
                        var cummulativeName = enrollmentRequestDTO.FullName + " " + enrollmentRequestDTO.IdentificationNumber + " " + enrollmentRequestDTO.YearOfBirth;
                        cummulativeName = cummulativeName.ToUpperInvariant();
                        var cummulativePayloadName = adhocPopulationRegisterQueryDTO.FirstName + " " + adhocPopulationRegisterQueryDTO.OtherName + " " + adhocPopulationRegisterQueryDTO.Surname + " " + adhocPopulationRegisterQueryDTO.IdentityNumber + " " + adhocPopulationRegisterQueryDTO.YearOfBirth;
                        cummulativePayloadName = cummulativePayloadName.ToUpperInvariant();
                        var levenshteinScorePercentage = UberUtil.ComputeLevenshteinScore(cummulativeName, cummulativePayloadName);
                        existingEnrollmentRequest.PopulationRegisterPayload = new PopulationRegisterPayload((byte)VerificationStatus.Yes, adhocPopulationRegisterQueryDTO.IDNumber,
                            adhocPopulationRegisterQueryDTO.SerialNumber, adhocPopulationRegisterQueryDTO.Gender, adhocPopulationRegisterQueryDTO.FirstName,
                            adhocPopulationRegisterQueryDTO.OtherName, adhocPopulationRegisterQueryDTO.Surname, adhocPopulationRegisterQueryDTO.DateOfBirth, adhocPopulationRegisterQueryDTO.DateOfDeath,
                         adhocPopulationRegisterQueryDTO.DateOfIssue, adhocPopulationRegisterQueryDTO.DateOfExpiry, cummulativeName, cummulativePayloadName, levenshteinScorePercentage);
                        // Here authorized means only that the save completed. The request is
                        // actually audited, if at all, by the call below.
                        authorized = scope.SaveChanges(serviceHeader) >= 0;
                    }
                }

                //Authorize the record if yes
                if (authorized)
                {
                    AuthorizeEnrollmentRequest(enrollmentRequestId, serviceHeader);
                }
            }

            return authorized;
        }

        /// <summary>
        /// Creates a population-register query already marked Posted, with four image ids generated
        /// here as new sequential GUIDs rather than taken from the DTO. It saves the query, then
        /// passes its Id to the broker queue after the scope has committed.
        /// </summary>
        public AdhocPopulationRegisterQueryDTO AddNewAdhocPopulationRegisterQuery(AdhocPopulationRegisterQueryDTO adhocPopulationRegisterQueryDTO, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.Create())
            {
                var adhocPopulationRegisterQuery = AdhocPopulationRegisterQueryFactory.CreateAdhocPopulationRegisterQuery(adhocPopulationRegisterQueryDTO.BranchId, adhocPopulationRegisterQueryDTO.AlternateChannelActivationRequestId,
                    (int)adhocPopulationRegisterQueryDTO.Origin, (int)adhocPopulationRegisterQueryDTO.IdentityType, adhocPopulationRegisterQueryDTO.IdentityNumber, adhocPopulationRegisterQueryDTO.IdentitySerialNumber, adhocPopulationRegisterQueryDTO.Remarks);
                adhocPopulationRegisterQuery.Status = (byte)BatchStatus.Posted;
                adhocPopulationRegisterQuery.PhotoImageId = IdentityGenerator.NewSequentialGuid();
                adhocPopulationRegisterQuery.PhotoFromPassportImageId = IdentityGenerator.NewSequentialGuid();
                adhocPopulationRegisterQuery.SignatureImageId = IdentityGenerator.NewSequentialGuid();
                adhocPopulationRegisterQuery.FingerprintImageId = IdentityGenerator.NewSequentialGuid();

                _adhocPopulationRegisterQueryRepository.Add(adhocPopulationRegisterQuery, serviceHeader);
                scope.SaveChanges(serviceHeader);
                adhocPopulationRegisterQueryDTO = adhocPopulationRegisterQuery.ProjectedAs<AdhocPopulationRegisterQueryDTO>();
            }

            #region Send To Interchange

            // Only a query that received an Id is queued; the method returns the projected DTO
            // either way.
            if (adhocPopulationRegisterQueryDTO != null && adhocPopulationRegisterQueryDTO.Id != Guid.Empty)
            {
                _brokerService.ProcessAdhocPopulationRegisterQueries(DMLCommand.Create, serviceHeader, adhocPopulationRegisterQueryDTO.Id);
            }
            #endregion

            return adhocPopulationRegisterQueryDTO;
        }
        /// <summary>
        /// Posts a mobile-to-bank amount to the customer's principal savings account. Every
        /// condition must hold or nothing is posted and false is returned: the transaction exists,
        /// has a terminal chart of account and is NotPosted; the customer has a branch; a request
        /// with that TransID has a membership class; the class has a channel entry for
        /// alternateChannelType with a principal savings product; and the customer holds such an
        /// account.
        /// </summary>
        public bool PostEnrollmentRequestMobileToBankRequest(string transId, Guid customerId, int alternateChannelType, ServiceHeader serviceHeader)
        {
            bool result = false;

            #region Post Mobile To Bank Information Into CustomerAccount

            //Load incoming transaction
            MobileToBankRequestDTO mobileToBankRequestDTO = FindMobileToBankRequest(transId, serviceHeader);

            //Load customer
            CustomerDTO customerDTO = FindCustomer(customerId, serviceHeader);

            if (mobileToBankRequestDTO != null
                && mobileToBankRequestDTO.MobileToBankTerminalChartOfAccountId != Guid.Empty
                && mobileToBankRequestDTO.Status.In((int)MobileToBankStatus.NotPosted)
                && customerDTO != null
                && customerDTO.BranchId != null
                && customerDTO.BranchId != Guid.Empty)
            {
                //Load enrollment request having mpesa conversion information
                EnrollmentRequestDTO enrollmentRequestDTO = FindEnrollmentRequest(mobileToBankRequestDTO.TransID, serviceHeader);
                if (enrollmentRequestDTO != null
                    && enrollmentRequestDTO.MembershipClassId != null)
                {
                    //Attach principal savings product
                    var membershipClassAlternateChannelDTO = _membershipClassAppService.FindMembershipClassAlternateChannel(enrollmentRequestDTO.MembershipClassId.Value, alternateChannelType, serviceHeader);
                    if (membershipClassAlternateChannelDTO != null && membershipClassAlternateChannelDTO.MembershipClassPrincipalSavingsProductId != null)
                    {
                        var customerAccountDTOs = _customerAccountAppService.FindCustomerAccountDTOsByCustomerIdAndCustomerAccountTypeTargetProductId(customerId, membershipClassAlternateChannelDTO.MembershipClassPrincipalSavingsProductId.Value, serviceHeader);
                        if (customerAccountDTOs != null && customerAccountDTOs.Any())
                        {
                            var customerAccountDTO = customerAccountDTOs.FirstOrDefault();
                            if (customerAccountDTO != null)
                            {
                                // The journal uses the cached current posting period; with none,
                                // nothing is posted and false is returned.
                                var postingPeriodDTO = _postingPeriodAppService.FindCachedCurrentPostingPeriod(serviceHeader);
                                if (postingPeriodDTO != null)
                                {
                                    //Manipulate the transaction log
                                    var journals = new List<Journal>();

                                    //DR INCOMING TERMINAL CashAtBankAccount
                                    string description = EnumHelper.GetDescription((SystemTransactionCode)(int)SystemTransactionCode.ConvertMobileToBank) + " - " + mobileToBankRequestDTO.SenderTypeDescription;
                                    string narration = mobileToBankRequestDTO.MSISDN + " - " + mobileToBankRequestDTO.KYCInfo;
                                    string transactionCode = mobileToBankRequestDTO.TransID;

                                    // One journal carries the whole TransAmount on the customer's
                                    // branch and the current posting period, with TransID as its
                                    // transaction code. PerformDoubleEntry then pairs the savings
                                    // product chart with the terminal chart, passing the same
                                    // first-found customer account for both account arguments.
                                    var journal = JournalFactory.CreateJournal(null, postingPeriodDTO.Id, customerDTO.BranchId.Value, mobileToBankRequestDTO.Id, mobileToBankRequestDTO.TransAmount, description,
                                        narration, transactionCode, DefaultModuleNavigationItemCode, (int)SystemTransactionCode.ConvertMobileToBank, null, serviceHeader);

                                    //Add double entry
                                    _journalEntryPostingService.PerformDoubleEntry(journal, membershipClassAlternateChannelDTO.SavingsProductChartOfAccountId, mobileToBankRequestDTO.MobileToBankTerminalChartOfAccountId, customerAccountDTO, customerAccountDTO, null, null, null);
                                    journals.Add(journal);

                                    //Persist journals
                                    _journalEntryPostingService.BulkSave(serviceHeader, (t) =>
                                    {
                                        // The transaction is marked Posted only when the bulk save
                                        // reports at least one row, so an empty save leaves it
                                        // NotPosted and still passing the status check above.
                                        // result is assigned only here.
                                        if (t.RowCount > 0)
                                        {
                                            using (var scope = _dbContextScopeFactory.Create())
                                            {
                                                var mobileToBankRequest = _mobileToBankRequestRepository.Get(mobileToBankRequestDTO.Id, serviceHeader);
                                                if (mobileToBankRequest != null)
                                                {
                                                    mobileToBankRequest.Status = (byte)MobileToBankStatus.Posted;
                                                }
                                                result = scope.SaveChanges(serviceHeader) > 0;
                                            }
                                        }
                                        return;
                                    }, journals);
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            return result;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Projects the customer straight to CustomerDTO in a read-only scope, and returns whatever
        /// Get&lt;CustomerDTO&gt; gives for an unknown id.
        /// </summary>
        private CustomerDTO FindCustomer(Guid customerId, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                return _customerRepository.Get<CustomerDTO>(customerId, serviceHeader);
            }
        }

        /// <summary>
        /// Generates only the references that are blank, then writes all three back to the stored
        /// customer in its own scope. It returns true only when that save writes a row, so a
        /// customer whose references were already set may give false.
        /// </summary>
        private bool UpdateCustomerReferenceFields(CustomerDTO customerDTO, ServiceHeader serviceHeader)
        {
            bool result = false;

            if (customerDTO != null)
            {
                if (string.IsNullOrWhiteSpace(customerDTO.Reference1))
                {
                    //Generate account reference 1
                    customerDTO.GenerateCustomerReference1(_serviceBrokerConfigOptions, serviceHeader);
                }
                if (string.IsNullOrWhiteSpace(customerDTO.Reference2))
                {
                    //Generate account reference 2
                    customerDTO.GenerateCustomerReference2(_serviceBrokerConfigOptions, serviceHeader);
                }
                if (string.IsNullOrWhiteSpace(customerDTO.Reference3))
                {
                    //Generate account reference 3
                    customerDTO.GenerateCustomerReference3(_serviceBrokerConfigOptions, serviceHeader);
                }

                #region Store reference fields

                using (var scope = _dbContextScopeFactory.Create())
                {
                    var customer = _customerRepository.Get(customerDTO.Id, serviceHeader);
                    if (customer != null)
                    {
                        customer.Reference1 = customerDTO.Reference1;
                        customer.Reference2 = customerDTO.Reference2;
                        customer.Reference3 = customerDTO.Reference3;
                    }
                    result = scope.SaveChanges(serviceHeader) > 0;
                }
                #endregion
            }
            return result;
        }

        /// <summary>
        /// Decides whether a request can be audited automatically: each verification that is not
        /// bypassed must be Yes. Qualifying cases are both bypassed; population register bypassed
        /// and consumer-to-business Yes; mobile side bypassed and register Yes; or neither bypassed
        /// and both Yes. Any other combination returns without changing anything.
        /// </summary>
        private void AuthorizeEnrollmentRequest(Guid enrolmentRequestId, ServiceHeader serviceHeader)
        {
            EnrollmentRequestDTO enrollmentRequestDTO = FindEnrollmentRequest(enrolmentRequestId, serviceHeader);
            if (enrollmentRequestDTO != null)
            {
                bool authoriseAll = false;
                if (enrollmentRequestDTO.BypassIprsKYCValidation && enrollmentRequestDTO.BypassMpesaKYCValidation)
                {
                    authoriseAll = true;
                }
                else if (enrollmentRequestDTO.BypassIprsKYCValidation || enrollmentRequestDTO.BypassMpesaKYCValidation)
                {
                    if (enrollmentRequestDTO.BypassIprsKYCValidation
                        && enrollmentRequestDTO.ConsumerToBusinessPayloadStatus == (byte)VerificationStatus.Yes)
                    {
                        authoriseAll = true;
                    }
                    else if (enrollmentRequestDTO.BypassMpesaKYCValidation
                        && enrollmentRequestDTO.PopulationRegisterPayloadStatus == (byte)VerificationStatus.Yes)
                    {
                        authoriseAll = true;
                    }
                }
                else if (!enrollmentRequestDTO.BypassIprsKYCValidation && !enrollmentRequestDTO.BypassMpesaKYCValidation
                    && enrollmentRequestDTO.PopulationRegisterPayloadStatus == (byte)VerificationStatus.Yes
                    && enrollmentRequestDTO.ConsumerToBusinessPayloadStatus == (byte)VerificationStatus.Yes)
                {
                    authoriseAll = true;
                }

                if (authoriseAll)
                {
                    try
                    {
                        #region KYC Authorization
                        using (var scope = _dbContextScopeFactory.Create())
                        {
                            EnrollmentRequest enrollmentRequest = _enrollmentRequestRepository.Get(enrollmentRequestDTO.Id, serviceHeader);
                            if (enrollmentRequest != null)
                            {
                                //Update KYC status
                                if (enrollmentRequestDTO.OverallScore >= enrollmentRequestDTO.MembershipClassKYCScoreThreshold)
                                {
                                    enrollmentRequest.Status = (byte)BatchStatus.Audited;
                                    enrollmentRequest.AuditRemarks = "Verification passed automatically";
                                }
                                else
                                {
                                    enrollmentRequest.Status = (byte)BatchStatus.Rejected;
                                    enrollmentRequest.AuditRemarks = "KYC score threshold not met";
                                }
                                // The DTO status is updated so the finally block acts on the new
                                // value. If the request was not found, the status as loaded is
                                // used instead.
                                enrollmentRequestDTO.Status = enrollmentRequest.Status;
                                scope.SaveChanges(serviceHeader);
                            }
                        }
                        #endregion
                    }
                    finally
                    {
                        //Send notifications
                        if (enrollmentRequestDTO.Origin == (int)ChannelType.Broker && enrollmentRequestDTO.Status == (byte)BatchStatus.Audited)
                        {
                            // The finally block runs even if the save above throws, so
                            // notifications depend only on the DTO status. An audited broker
                            // request gets a broker notice, and any other audited request goes
                            // straight to Post authorization.
                            _brokerService.ProcessBrokerEnrollmentRequestAuthorization(DMLCommand.Create, serviceHeader, enrollmentRequestDTO.Id);
                        }
                        else if (enrollmentRequestDTO.Status == (byte)BatchStatus.Audited)
                        {
                            //Default configuration do not support client-selected branch - On-boarding from Mobile, POS, etc
                            var branchDTOs = _branchAppService.FindBranches(serviceHeader);
                            if (branchDTOs != null && branchDTOs.Any())
                            {
                                // The branch with the earliest CreatedDate is chosen. The public
                                // AuthorizeEnrollmentRequest accepts the request because it is now
                                // Audited. With no branches, the request stays Audited and no
                                // customer is created.
                                var branchDTO = branchDTOs.OrderBy(x => x.CreatedDate).FirstOrDefault();
                                enrollmentRequestDTO.BranchId = branchDTO.Id;
                                enrollmentRequestDTO.BranchNumberingSeriesId = branchDTO.NumberingSeriesId;

                                AuthorizeEnrollmentRequest(enrollmentRequestDTO, (int)BatchAuthOption.Post, DefaultModuleNavigationItemCode, serviceHeader);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first mobile-to-bank request that matches TransID under the configured
        /// SqlTextSearchMode. It returns null for a null or empty TransID or no match, and it
        /// projects the whole match list before taking the first item.
        /// </summary>
        private MobileToBankRequestDTO FindMobileToBankRequest(string transID, ServiceHeader serviceHeader)
        {
            if (!string.IsNullOrEmpty(transID))
            {
                using (var scope = _dbContextScopeFactory.CreateReadOnly())
                {
                    //Select by incoming TransID
                    var specification = MobileToBankRequestSpecifications.MobileToBankRequestWithTransId(transID, _serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).SqlTextSearchMode);
                    var mobileToBankRequests = _mobileToBankRequestRepository.AllMatching(specification, serviceHeader);
                    return mobileToBankRequests != null && mobileToBankRequests.Any() ? mobileToBankRequests.ProjectedAsCollection<MobileToBankRequestDTO>().FirstOrDefault() : null;
                }
            }
            else
            {
                return null;
            }
        }
        #endregion
    }
}
