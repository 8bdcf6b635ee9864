/*
 * Registers a new customer in one database scope, then runs follow-up work once the save succeeds.
 * The constructor rejects any null dependency. AddNewCustomer validates the DTO and builds the
 * address, individual and non-individual value objects and the customer entity. It refuses a
 * duplicate identity card or registration number, then allocates member and account numbers from
 * numbering series and links any payroll numbers it is given. After SaveChanges it reloads the
 * customer, refreshes reference fields, syncs mandatory enrollment items and may queue an
 * account-opening text alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Domain.MainBoundedContext;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.NextOfKinAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.NextOfKinHistoryAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.PartnershipMemberAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CorporationMemberAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.RefereeAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerCreditTypeAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.PayrollNumberAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.PayrollNumberTypeAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountHistoryAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAssociateAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerBankAccountAgg;
using Domain.MainBoundedContext.ValueObjects;
using Application.MainBoundedContext.HumanResourcesModule.Services;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using Application.MainBoundedContext.DTO.RegistryModule;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeAgg;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.AlternateChannelsModule.Services;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Application.MainBoundedContext.AdministrationModule.Services;
using Infrastructure.Crosscutting.Framework.Configuration;
using Application.MainBoundedContext.Services;
using Application.MainBoundedContext.ThirdPartyModule.Services;
using Infrastructure.Crosscutting.Framework.Models;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    public partial class CustomerAppService : ICustomerAppService
    {
        /// <summary>
        /// Creates the scope whose SaveChanges persists the entities queued through the
        /// repositories below; AddNewCustomer opens one scope per call.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        /// <summary>
        /// Used both to look up existing active customers for the duplicate checks and to queue the
        /// new customer for insertion.
        /// </summary>
        private readonly IRepository<Customer> _customerRepository;
        private readonly IRepository<NextOfKin> _nextOfKinRepository;
        private readonly IRepository<NextOfKinHistory> _nextOfKinHistoryRepository;
        private readonly IRepository<PartnershipMember> _partnershipMemberRepository;
        private readonly IRepository<CorporationMember> _corporationMemberRepository;
        private readonly IRepository<Referee> _refereeRepository;
        private readonly IRepository<CustomerCreditType> _customerCreditTypeRepository;
        /// <summary>
        /// Queried for an existing type-and-reference match before each new payroll number is
        /// added, so the same reference is not linked twice under the default type.
        /// </summary>
        private readonly IRepository<PayrollNumber> _payrollNumberRepository;
        private readonly IRepository<PayrollNumberType> _payrollNumberTypeRepository;
        private readonly IRepository<CustomerAccount> _customerAccountRepository;
        private readonly IRepository<CustomerAccountHistory> _customerAccountHistoryRepository;
        private readonly IRepository<CustomerAssociate> _customerAssociateRepository;
        private readonly IRepository<CustomerBankAccount> _customerBankAccountRepository;
        private readonly IEmployeeAppService _employeeAppService;
        private readonly IDirectorAppService _directorAppService;
        private readonly IDelegateAppService _delegateAppService;
        private readonly IDutyStationAppService _dutyStationAppService;
        private readonly IMembershipClassAppService _membershipClassAppService;
        private readonly IAlternateChannelActivationRequestAppService _alternateChannelActivationRequestAppService;
        /// <summary>
        /// Hands out the sequential member number and account number for each new customer; see the
        /// allocation steps in AddNewCustomer.
        /// </summary>
        private readonly INumberingSeriesAppService _numberingSeriesAppService;
        /// <summary>
        /// Receives the queue item that triggers account-opening alerts after a customer is created
        /// with text alerts enabled.
        /// </summary>
        private readonly IBrokerService _brokerService;
        private readonly IEdmsProxyService _edmsProxyService;
        /// <summary>
        /// Supplies per-request service broker settings; AddNewCustomer reads SqlTextSearchMode
        /// from them for the identity card search.
        /// </summary>
        private readonly IServiceBrokerConfigOptions _serviceBrokerConfigOptions;

        /// <summary>
        /// Every dependency is mandatory. The checks run in parameter order, and the first null one
        /// raises ArgumentNullException with that parameter's name, so no instance is created with
        /// a missing collaborator.
        /// </summary>
        public CustomerAppService(
            IDbContextScopeFactory dbContextScopeFactory,
            IRepository<Customer> customerRepository,
            IRepository<NextOfKin> nextOfKinRepository,
            IRepository<NextOfKinHistory> nextOfKinHistoryRepository,
            IRepository<PartnershipMember> partnershipMemberRepository,
            IRepository<CorporationMember> corporationMemberRepository,
            IRepository<Referee> refereeRepository,
            IRepository<CustomerCreditType> customerCreditTypeRepository,
            IRepository<PayrollNumber> payrollNumberRepository,
            IRepository<PayrollNumberType> payrollNumberTypeRepository,
            IRepository<CustomerAccount> customerAccountRepository,
            IRepository<CustomerAccountHistory> customerAccountHistoryRepository,
            IRepository<CustomerAssociate> customerAssociateRepository,
            IRepository<CustomerBankAccount> customerBankAccountRepository,
            IEmployeeAppService employeeAppService,
            IDirectorAppService directorAppService,
            IDelegateAppService delegateAppService,
            IDutyStationAppService dutyStationAppService,
            IMembershipClassAppService membershipClassAppService,
            IAlternateChannelActivationRequestAppService alternateChannelActivationRequestAppService,
            INumberingSeriesAppService numberingSeriesAppService,
            IBrokerService brokerService,
            IEdmsProxyService edmsProxyService,
            IServiceBrokerConfigOptions serviceBrokerConfigOptions)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (customerRepository == null)
                throw new ArgumentNullException("customerRepository");
            if (nextOfKinRepository == null)
                throw new ArgumentNullException("nextOfKinRepository");
            if (nextOfKinHistoryRepository == null)
                throw new ArgumentNullException("nextOfKinHistoryRepository");
            if (partnershipMemberRepository == null)
                throw new ArgumentNullException("partnershipMemberRepository");
            if (corporationMemberRepository == null)
                throw new ArgumentNullException("corporationMemberRepository");
            if (refereeRepository == null)
                throw new ArgumentNullException("refereeRepository");
            if (customerCreditTypeRepository == null)
                throw new ArgumentNullException("customerCreditTypeRepository");
            if (payrollNumberRepository == null)
                throw new ArgumentNullException("payrollNumberRepository");
            if (payrollNumberTypeRepository == null)
                throw new ArgumentNullException("payrollNumberTypeRepository");
            if (customerAccountRepository == null)
                throw new ArgumentNullException("customerAccountRepository");
            if (customerAccountHistoryRepository == null)
                throw new ArgumentNullException("customerAccountHistoryRepository");
            if (customerAssociateRepository == null)
                throw new ArgumentNullException("customerAssociateRepository");
            if (customerBankAccountRepository == null)
                throw new ArgumentNullException("customerBankAccountRepository");
            if (employeeAppService == null)
                throw new ArgumentNullException("employeeAppService");
            if (directorAppService == null)
                throw new ArgumentNullException("directorAppService");
            if (delegateAppService == null)
                throw new ArgumentNullException("delegateAppService");
            if (dutyStationAppService == null)
                throw new ArgumentNullException("dutyStationAppService");
            if (membershipClassAppService == null)
                throw new ArgumentNullException("membershipClassAppService");
            if (alternateChannelActivationRequestAppService == null)
                throw new ArgumentNullException("alternateChannelActivationRequestAppService");
            if (numberingSeriesAppService == null)
                throw new ArgumentNullException("numberingSeriesAppService");
            if (brokerService == null)
                throw new ArgumentNullException("brokerService");
            if (edmsProxyService == null)
                throw new ArgumentNullException("edmsProxyService");
            if (serviceBrokerConfigOptions == null)
                throw new ArgumentNullException("serviceBrokerConfigOptions");
            // Assignments happen only after every guard clause has passed.
            _dbContextScopeFactory = dbContextScopeFactory;
            _customerRepository = customerRepository;
            _nextOfKinRepository = nextOfKinRepository;
            _nextOfKinHistoryRepository = nextOfKinHistoryRepository;
            _partnershipMemberRepository = partnershipMemberRepository;
            _corporationMemberRepository = corporationMemberRepository;
            _refereeRepository = refereeRepository;
            _customerCreditTypeRepository = customerCreditTypeRepository;
            _payrollNumberRepository = payrollNumberRepository;
            _payrollNumberTypeRepository = payrollNumberTypeRepository;
            _customerAccountRepository = customerAccountRepository;
            _customerAccountHistoryRepository = customerAccountHistoryRepository;
            _customerAssociateRepository = customerAssociateRepository;
            _customerBankAccountRepository = customerBankAccountRepository;
            _employeeAppService = employeeAppService;
            _directorAppService = directorAppService;
            _delegateAppService = delegateAppService;
            _dutyStationAppService = dutyStationAppService;
            _membershipClassAppService = membershipClassAppService;
            _alternateChannelActivationRequestAppService = alternateChannelActivationRequestAppService;
            _numberingSeriesAppService = numberingSeriesAppService;
            _brokerService = brokerService;
            _edmsProxyService = edmsProxyService;
            _serviceBrokerConfigOptions = serviceBrokerConfigOptions;
        }

        /// <summary>
        /// Returns the reloaded customer on success. If SaveChanges reports zero rows, the caller's
        /// DTO comes back unchanged and without an Id, and no follow-up runs. If the reload finds
        /// nothing, null is returned. Validation or duplicate errors surface as
        /// InvalidOperationException. The three mandatory collections may be null; the short
        /// overload passes null for all of them. They are handed straight to the enrollment sync.
        /// </summary>
        public CustomerDTO AddNewCustomer(CustomerDTO customerDTO, List<DebitTypeDTO> mandatoryDebitTypes,
            ProductCollectionInfo mandatoryProducts, List<MembershipClassAlternateChannelDTO> mandatoryAlternateChannels,
            int moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            // Validation runs on a projected binding model before any scope is opened. A failure
            // therefore throws without touching the database, and every error message is joined
            // with new lines into one exception text.
            var customerBindingModel = customerDTO.ProjectedAs<CustomerBindingModel>();
            customerBindingModel.ValidateAll();

            if (customerBindingModel.HasErrors)
            {
                throw new InvalidOperationException(String.Join(Environment.NewLine, customerBindingModel.ErrorMessages));
            }

            // This flag does two jobs: first it records whether a duplicate was found, then it
            // holds whether SaveChanges wrote any rows.
            var tmpSuccess = true;
            var tmpErrorMessage = String.Empty;

            // Everything up to SaveChanges happens inside this scope. The duplicate exception is
            // thrown before the customer is added, so a rejected customer is never saved.
            using (var scope = _dbContextScopeFactory.Create())
            {
                // Flattened address fields on the DTO become the Address value object passed to
                // the factory.
                var customerAddress = new Address
                (
                    customerDTO.AddressAddressLine1,
                    customerDTO.AddressAddressLine2,
                    customerDTO.AddressStreet,
                    customerDTO.AddressPostalCode,
                    customerDTO.AddressCity,
                    customerDTO.AddressEmail,
                    customerDTO.AddressLandLine,
                    customerDTO.AddressMobileLine,
                    customerDTO.AddressInternet,
                    customerDTO.AddressLocationLongitude,
                    customerDTO.AddressLocationLatitude
                );
                // Enum-typed DTO fields are cast to int for the Individual constructor. Both
                // Individual and NonIndividual are always built, whatever the customer type, and
                // the factory receives both.
                var customerIndividual = new Individual
                (
                    (int)customerDTO.IndividualType,
                    (int)customerDTO.IndividualGender,
                    (int)customerDTO.IndividualSalutation,
                    customerDTO.IndividualFirstName,
                    customerDTO.IndividualLastName,
                    customerDTO.IndividualBirthDate,
                    (int)customerDTO.IndividualNationality,
                    (int)customerDTO.IndividualIdentityCardType,
                    customerDTO.IndividualIdentityCardNumber,
                    customerDTO.IndividualIdentityCardSerialNumber,
                    (int)customerDTO.IndividualMaritalStatus,
                    (int)customerDTO.IndividualEducationLevel,
                    customerDTO.IndividualEmploymentDesignation,
                    (int)customerDTO.IndividualEmploymentTermsOfService,
                    customerDTO.IndividualEmploymentDate,
                    (int)customerDTO.IndividualDisabilityType,
                    customerDTO.IndividualHudumaNumber,
                    (int)customerDTO.IndividualRetirementAge
                );
                // Meeting details and registration data for groups and companies; built even for
                // individual customers.
                var customerNonIndividual = new NonIndividual
                (
                    customerDTO.NonIndividualDescription,
                    customerDTO.NonIndividualRegistrationNumber,
                    customerDTO.NonIndividualRegistrationSerialNumber,
                    customerDTO.NonIndividualDateEstablished,
                    customerDTO.NonIndividualMeetingFrequency,
                    (int)customerDTO.NonIndividualMeetingDayOfWeek,
                    customerDTO.NonIndividualMeetingTime,
                    customerDTO.NonIndividualMeetingPlace
                );
                // The factory takes the core identity, organisational links and value objects; the
                // remaining customer properties are set one by one afterwards.
                var tmpCustomer = CustomerFactory.CreateCustomer
                (
                    customerDTO.BranchId,
                    customerDTO.EmployerId,
                    customerDTO.DutyStationId,
                    customerDTO.AdministrativeDivisionId,
                    customerDTO.EnrollmentRequestId,
                    customerDTO.EmploymentSectorId,
                    customerDTO.RelationshipManagerId,
                    customerDTO.MembershipClassId,
                    customerDTO.ElectoralZoneId,
                    customerDTO.DividendCodeId,
                    customerDTO.PersonalFileNumber,
                    customerDTO.PersonalIdentificationNumber,
                    customerIndividual,
                    customerNonIndividual,
                    customerAddress,
                    customerDTO.RegistrationDate,
                    customerDTO.RecruitedBy,
                    customerDTO.Remarks
                );
                // Four fresh sequential GUIDs serve as the image identifiers for passport,
                // signature and both identity card sides. They are assigned here, so any image ids
                // on the incoming DTO are not used.
                tmpCustomer.PassportImageId = IdentityGenerator.NewSequentialGuid();
                tmpCustomer.SignatureImageId = IdentityGenerator.NewSequentialGuid();
                tmpCustomer.IdentityCardBackSideImageId = IdentityGenerator.NewSequentialGuid();
                tmpCustomer.IdentityCardFrontSideImageId = IdentityGenerator.NewSequentialGuid();
                tmpCustomer.Origin = customerDTO.Origin;
                tmpCustomer.OriginIdentifier = customerDTO.OriginIdentifier;
                tmpCustomer.MonthlyContribution = customerDTO.MonthlyContribution;
                tmpCustomer.Reference1 = customerDTO.Reference1;
                tmpCustomer.Reference2 = customerDTO.Reference2;
                tmpCustomer.Reference3 = customerDTO.Reference3;
                tmpCustomer.IsTaxExempt = customerDTO.IsTaxExempt;
                // The customer type comes from the DTO's membership class field and decides which
                // duplicate check runs. A type not named in the switch skips duplicate checking
                // entirely.
                var tmpCustomerType = (CustomerType)customerDTO.MembershipClassCustomerType;
                switch (tmpCustomerType)
                {
                    case CustomerType.Individual:
                        // A blank or whitespace identity card number skips the check, so several
                        // individuals without an identity card number can be registered.
                        if (!String.IsNullOrWhiteSpace(tmpCustomer.Individual.IdentityCardNumber))
                        {
                            // The lookup covers active customers only and uses the text search
                            // mode from the broker settings for this request.
                            var criteria = CustomerSpecifications.ActiveCustomerIndividualIdentityCardNumber(tmpCustomer.Individual.IdentityCardNumber,
                                _serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).SqlTextSearchMode, true);
                            var tmpExistingCustomers = _customerRepository.AllMatching(criteria, serviceHeader);
                            // The message lists the identity card numbers of the matched
                            // customers, and success is cleared instead of throwing inside the
                            // switch.
                            if (tmpExistingCustomers != null && tmpExistingCustomers.Any())
                            {
                                tmpSuccess = false;
                                tmpErrorMessage = String.Format("Sorry, but Identity Card Number '{0}' has already been assigned to {1}!",
                                    tmpCustomer.Individual.IdentityCardNumber, String.Join(",", tmpExistingCustomers.Select(x => x.Individual.IdentityCardNumber)));
                            }
                        }
                        break;
                    // Partnerships, non-profit organisations and corporations share one check on
                    // the registration number, which is also skipped when the number is blank.
                    case CustomerType.Partnership:
                    case CustomerType.NonProfitOrganization:
                    case CustomerType.Corporation:
                        if (!String.IsNullOrWhiteSpace(tmpCustomer.NonIndividual.RegistrationNumber))
                        {
                            // Unlike the individual check, this specification gets only the
                            // registration number, with no search-mode setting.
                            var criteria = CustomerSpecifications.ActiveCustomerNonIndividualRegistrationNumber(tmpCustomer.NonIndividual.RegistrationNumber);
                            var tmpExistingCustomers = _customerRepository.AllMatching(criteria, serviceHeader);
                            if (tmpExistingCustomers != null && tmpExistingCustomers.Any())
                            {
                                tmpSuccess = false;
                                tmpErrorMessage = String.Format("Sorry, but Registration Number '{0}' has already been assigned to {1}!",
                                    tmpCustomer.NonIndividual.RegistrationNumber, String.Join(",", tmpExistingCustomers.Select(x => x.NonIndividual.RegistrationNumber)));
                            }
                        }
                        break;
                }
                // At this point nothing has been added to the repository and no numbers have been
                // allocated, so the throw leaves no partial customer behind.
                if (!tmpSuccess)
                {
                    throw new InvalidOperationException(tmpErrorMessage);
                }
                // The allocation description joins the full name, the identification number and
                // the tag MNO with colons, e.g. "NAME:12345:MNO". The member number comes from the
                // membership class's series, and a null entry leaves MemberNumber as the factory
                // set it.
                var tmpMemberNumberingSeriesEntryDTO = _numberingSeriesAppService.AllocateNumberingSeriesEntry(customerDTO.MembershipClassNumberingSeriesId,
                    String.Concat(customerDTO.FullName, ":", customerDTO.IdentificationNumber, ":", "MNO"), serviceHeader);
                if (tmpMemberNumberingSeriesEntryDTO != null)
                {
                    tmpCustomer.MemberNumber = tmpMemberNumberingSeriesEntryDTO.SequentialNumber;
                }
                // The account number comes from the branch's series, tagged ACCNO, and is stored
                // as a string, e.g. sequential number 42 becomes "42". A null entry leaves
                // AccountNumber unchanged.
                var tmpAccountNumberingSeriesEntryDTO = _numberingSeriesAppService.AllocateNumberingSeriesEntry(customerDTO.BranchNumberingSeriesId,
                    String.Concat(customerDTO.FullName, ":", customerDTO.IdentificationNumber, ":", "ACCNO"), serviceHeader);
                if (tmpAccountNumberingSeriesEntryDTO != null)
                {
                    tmpCustomer.AccountNumber = tmpAccountNumberingSeriesEntryDTO.SequentialNumber.ToString();
                }
                // The customer is queued here and written only by SaveChanges below. The payroll
                // numbers that follow use tmpCustomer.Id before that save runs.
                _customerRepository.Add(tmpCustomer, serviceHeader);
                // PayrollNumbers is one delimited string; a null or blank value means no payroll
                // numbers are linked.
                if (!String.IsNullOrWhiteSpace(customerDTO.PayrollNumbers))
                {
                    // Any of the four separators splits references, e.g. "P1|P2;P3,P4" yields P1,
                    // P2, P3 and P4.
                    var tmpPayrollNumbers = customerDTO.PayrollNumbers.Split(new[] { '|', ':', ',', ';' });
                    if (tmpPayrollNumbers.Length > 0)
                    {
                        Guid? tmpDefaultPayrollNumberTypeId = null;
                        // Payroll numbers are always stored under the default payroll number type.
                        // When no default type exists, the references are skipped silently and
                        // registration still succeeds.
                        var tmpDefaultPayrollNumberType = this.FindDefaultPayrollNumberType(serviceHeader);
                        if (tmpDefaultPayrollNumberType != null)
                        {
                            tmpDefaultPayrollNumberTypeId = tmpDefaultPayrollNumberType.Id;
                        }
                        if (tmpDefaultPayrollNumberTypeId != null)
                        {
                            foreach (var tmpPayrollNumber in tmpPayrollNumbers)
                            {
                                var specPayrollNumberTypeReference = PayrollNumberSpecifications.PayrollNumberWithNumberTypeAndReference(tmpDefaultPayrollNumberTypeId, tmpPayrollNumber);
                                // A reference is added only when no payroll number of the default
                                // type already carries it.
                                if (_payrollNumberRepository.AllMatchingCount(specPayrollNumberTypeReference, serviceHeader) == 0)
                                {
                                    var tmpPayrollNumberNew = PayrollNumberFactory.CreatePayrollNumber(tmpCustomer.Id, tmpDefaultPayrollNumberTypeId, null, tmpPayrollNumber, null);
                                    _payrollNumberRepository.Add(tmpPayrollNumberNew, serviceHeader);
                                }
                            }
                        }
                    }
                }
                // Success now means the save wrote at least one row. Only then is the new Id
                // copied onto the DTO, which the reload below depends on.
                tmpSuccess = scope.SaveChanges(serviceHeader) > 0;
                if (tmpSuccess)
                {
                    customerDTO.Id = tmpCustomer.Id;
                }
            }
            // The follow-up steps run after the scope has been disposed, so the customer is
            // already stored if any of them fails.
            if (tmpSuccess)
            {
                // The caller's DTO is replaced by the one FindCustomer returns. Later steps,
                // including the text-alert flag check, read this reloaded DTO, and a null result
                // skips them and is what gets returned.
                customerDTO = this.FindCustomer(customerDTO.Id, serviceHeader);
                if (customerDTO != null)
                {
                    this.UpdateCustomerReferenceFields(customerDTO, serviceHeader);
                    // The mandatory products, debit types and alternate channels are synced for
                    // the new customer, with the module navigation item code passed through. Any
                    // of the collections may be null here.
                    _alternateChannelActivationRequestAppService.SyncMandatoryCustomerEnrollmentSpecifications(customerDTO,
                        mandatoryProducts, mandatoryDebitTypes, mandatoryAlternateChannels, null, moduleNavigationItemCode, serviceHeader);
                    // Alerts are queued only when the customer's membership class enables
                    // membership text alerts.
                    if (customerDTO.MembershipClassEnableMembershipTextAlerts)
                    {
                        // The queue item identifies the new customer by record id and carries the
                        // application domain name and the OpenAccount trigger.
                        var queue = new QueueDTO
                        {
                            RecordId = customerDTO.Id,
                            AppDomainName = serviceHeader.ApplicationDomainName,
                            AccountAlertTrigger = (Int32)AccountAlertTrigger.OpenAccount
                        };
                        _brokerService.ProcessCustomerCreationAccountAlerts(DMLCommand.Create, serviceHeader, queue);
                    }
                }
            }
            // Either the reloaded customer, null if the reload found nothing, or the original DTO
            // when the save wrote no rows.
            return customerDTO;
        }

        /// <summary>
        /// Registration without mandatory enrollment items: the debit types, products and alternate
        /// channels are all passed as null to the full overload.
        /// </summary>
        public CustomerDTO AddNewCustomer(CustomerDTO customerDTO,
            Int32 moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            return this.AddNewCustomer(customerDTO, null, null, null, moduleNavigationItemCode, serviceHeader);
        }
    }
}
