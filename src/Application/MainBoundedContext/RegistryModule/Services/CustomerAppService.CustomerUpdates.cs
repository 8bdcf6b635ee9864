/*
 * Updates stored customers, partnership members and corporation members from incoming DTOs. Each
 * update method opens a database context scope, loads the stored entity by the DTO's Id, builds a
 * fresh aggregate from the DTO through a factory, copies certain values from the stored entity
 * onto it, merges it into the stored entity and saves the scope. Customer updates also validate
 * the DTO beforehand and reject duplicate identity card or registration numbers before merging.
 * After saving, they hand the change to the broker service for account alerts and alternate
 * channel sync. The mandatory-parameter update looks up a customer and delegates the rest to the
 * alternate channel activation request service.
 */
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.AlternateChannelsModule.Services;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.AlternateChannelsModule;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.Services;
using Application.Seedwork;
using Domain.MainBoundedContext;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CorporationMemberAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.MembershipClassAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.PartnershipMemberAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Logging;
using Infrastructure.Crosscutting.Framework.Models;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Valrezo.EntityFramework.Interfaces;
using Domain.MainBoundedContext.RegistryModule;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    /// <summary>
    /// Provides a wrapper for all services related to customer management operations i.e. 
    /// creating and managing customers
    /// </summary>
    public partial class CustomerAppService : ICustomerAppService
    {
        /// <summary>
        /// Returns true when the scope's save reports zero or more changes; a validation failure or
        /// a duplicate identity or registration number throws InvalidOperationException instead of
        /// returning false.
        /// </summary>
        public bool UpdateCustomer(CustomerDTO customerDTO, ServiceHeader serviceHeader)
        {
            // Stays false unless the save line is reached, so the alert and sync steps below run
            // only after a save has completed.
            var existingRecord = false;

            // Convert the supplied DTO
            var model = customerDTO.ProjectedAs<CustomerBindingModel>();
            // Validation runs before any scope is opened, so an invalid DTO throws with every
            // error message joined by new lines and touches no data.
            model.ValidateAll();

            if (model.HasErrors)
            {
                throw new InvalidOperationException(string.Join(Environment.NewLine, model.ErrorMessages));
            }

            // All reads, the duplicate check and the merge share this scope and are committed
            // together by its SaveChanges.
            using (var scope = _dbContextScopeFactory.Create())
            {
                // Check whether the customer has been created
                var customerInDb = _customerRepository.Get(customerDTO.Id, serviceHeader);

                // When no stored customer has this Id, nothing is merged, but the scope is still
                // saved and the result below still decides whether alerts are sent.
                if (customerInDb != null)
                {
                    // Create the Address value type
                    var address = new Address(customerDTO.AddressAddressLine1, customerDTO.AddressAddressLine2,
                        customerDTO.AddressStreet, customerDTO.AddressPostalCode, customerDTO.AddressCity,
                        customerDTO.AddressEmail, customerDTO.AddressLandLine, customerDTO.AddressMobileLine,
                        customerDTO.AddressInternet, customerDTO.AddressLocationLongitude, customerDTO.AddressLocationLatitude);

                    // Create the Individual value type
                    var ind = new Individual((int)customerDTO.IndividualType, (int)customerDTO.IndividualGender,
                        (int)customerDTO.IndividualSalutation, customerDTO.IndividualFirstName, customerDTO.IndividualLastName,
                        customerDTO.IndividualBirthDate, (int)customerDTO.IndividualNationality, (int)customerDTO.IndividualIdentityCardType,
                        customerDTO.IndividualIdentityCardNumber, customerDTO.IndividualIdentityCardSerialNumber,
                        (int)customerDTO.IndividualMaritalStatus, (int)customerDTO.IndividualEducationLevel, customerDTO.IndividualEmploymentDesignation,
                        (int)customerDTO.IndividualEmploymentTermsOfService, customerDTO.IndividualEmploymentDate,
                        (int)customerDTO.IndividualDisabilityType, customerDTO.IndividualHudumaNumber, (int)customerDTO.IndividualRetirementAge);

                    // Create the NonIndividual value type
                    var nonInd = new NonIndividual(customerDTO.NonIndividualDescription, customerDTO.NonIndividualRegistrationNumber,
                        customerDTO.NonIndividualRegistrationSerialNumber, customerDTO.NonIndividualDateEstablished, customerDTO.NonIndividualMeetingFrequency,
                        (int)customerDTO.NonIndividualMeetingDayOfWeek, customerDTO.NonIndividualMeetingTime, customerDTO.NonIndividualMeetingPlace);

                    // Create the customer agg
                    var customer = CustomerFactory.CreateCustomer(customerDTO.BranchId, customerDTO.EmployerId,
                        customerDTO.DutyStationId, customerDTO.AdministrativeDivisionId, customerDTO.EnrollmentRequestId,
                        customerDTO.EmploymentSectorId, customerDTO.RelationshipManagerId, customerDTO.MembershipClassId, customerDTO.ElectoralZoneId,
                        customerDTO.DividendCodeId, customerDTO.PersonalFileNumber, customerDTO.PersonalIdentificationNumber,
                        ind, nonInd, address, customerDTO.RegistrationDate, customerDTO.RecruitedBy, customerDTO.Remarks);

                    // Serial, member and account numbers come from the stored record rather than
                    // the DTO, so this method never changes them.
                    customer.SerialNumber = customerInDb.SerialNumber;
                    customer.MemberNumber = customerInDb.MemberNumber;
                    customer.AccountNumber = customerInDb.AccountNumber;
                    // Each image id keeps the stored value when there is one; a null stored id is
                    // replaced with a new sequential GUID, so the merged customer has an id in
                    // every image slot.
                    customer.PassportImageId = customerInDb.PassportImageId == null ? IdentityGenerator.NewSequentialGuid() : customerInDb.PassportImageId;
                    customer.SignatureImageId = customerInDb.SignatureImageId == null ? IdentityGenerator.NewSequentialGuid() : customerInDb.SignatureImageId;
                    customer.IdentityCardBackSideImageId = customerInDb.IdentityCardBackSideImageId == null ? IdentityGenerator.NewSequentialGuid() : customerInDb.IdentityCardBackSideImageId;
                    customer.IdentityCardFrontSideImageId = customerInDb.IdentityCardFrontSideImageId == null ? IdentityGenerator.NewSequentialGuid() : customerInDb.IdentityCardFrontSideImageId;
                    // From here the DTO supplies the values, including origin, membership status,
                    // termination date, record status, contribution, references and tax exemption.
                    customer.Origin = customerDTO.Origin;
                    customer.OriginIdentifier = customerDTO.OriginIdentifier;
                    customer.MembershipStatus = customerDTO.MembershipStatus;
                    customer.MembershipTerminationDate = customerDTO.MembershipTerminationDate;
                    customer.RecordStatus = customerDTO.RecordStatus;
                    customer.MonthlyContribution = customerDTO.MonthlyContribution;
                    customer.Reference1 = customerDTO.Reference1;
                    customer.Reference2 = customerDTO.Reference2;
                    customer.Reference3 = customerDTO.Reference3;
                    customer.IsTaxExempt = customerDTO.IsTaxExempt;

                    // The lock state is set on every update in both directions, so a DTO with
                    // IsLocked false unlocks a locked customer.
                    if (customerDTO.IsLocked)
                    {
                        customer.Lock();
                    }
                    else
                    {
                        customer.UnLock();
                    }

                    // Like the lock above, guaranteeing is explicitly locked or unlocked to match
                    // the DTO flag on every call.
                    if (customerDTO.InhibitGuaranteeing)
                    {
                        customer.LockGuaranteeing();
                    }
                    else
                    {
                        customer.UnlockGuaranteeing();
                    }

                    // These two values carry the result of the duplicate check out of the switch,
                    // so the throw happens in one place after it.
                    bool reponse = true;
                    string errMessage = string.Empty;

                    // The check is chosen by the membership class's customer type; any type
                    // without a case here skips the uniqueness check entirely.
                    switch ((CustomerType)customerDTO.MembershipClassCustomerType)
                    {
                        case CustomerType.Individual:
                        {
                            // Check all customers with the same IdentityCardNumber to ensure it is unique
                            if (!string.IsNullOrWhiteSpace(customer.Individual.IdentityCardNumber))
                            {
                                // The search uses the SQL text search mode from the service broker
                                // settings for this service header.
                                var spec = CustomerSpecifications.ActiveCustomerIndividualIdentityCardNumber(customer.Individual.IdentityCardNumber, _serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).SqlTextSearchMode, true);

                                // All customers with the same IdentityCardNumber
                                var foundCustomerMatches = _customerRepository.AllMatching(spec, serviceHeader);

                                // Except drops any match that CustomerEqualityComparer treats as
                                // equal to the rebuilt customer; any remaining match means the
                                // number belongs to another active customer.
                                if (foundCustomerMatches != null && foundCustomerMatches.Except(new List<Customer>() { customer }, new CustomerEqualityComparer()).Any())
                                {
                                    reponse = false;
                                    // The message joins the card number of every match in
                                    // foundCustomerMatches, not only the remaining ones, so two
                                    // matches for 'A1' read "assigned to A1,A1".
                                    errMessage = string.Format("Sorry, but Identity Card Number '{0}' has already been assigned to {1}!", customer.Individual.IdentityCardNumber, string.Join(",", foundCustomerMatches.Select(x => { return x.Individual.IdentityCardNumber; })));
                                }
                            }
                        }
                        break;
                        // Non-individuals, corporations and orphans are all checked on the
                        // NonIndividual registration number rather than an identity card.
                        case CustomerType.NonIndividual:
                        case CustomerType.Corporation:
                        case CustomerType.Orphan:
                        {
                            // Check all customers with the same RegistrationNumber to ensure it is unique
                            if (!string.IsNullOrWhiteSpace(customer.NonIndividual.RegistrationNumber))
                            {
                                // Unlike the individual check, this specification is built from
                                // the registration number alone.
                                var spec = CustomerSpecifications.ActiveCustomerNonIndividualRegistrationNumber(customer.NonIndividual.RegistrationNumber);

                                // All customers with the same RegistrationNumber
                                var foundCustomerMatches = _customerRepository.AllMatching(spec, serviceHeader);

                                // The same Except-based rule as the individual case applies: a
                                // match equal to the rebuilt customer under the comparer does not
                                // count as a duplicate.
                                if (foundCustomerMatches != null && foundCustomerMatches.Except(new List<Customer>() { customer }, new CustomerEqualityComparer()).Any())
                                {
                                    reponse = false;
                                    errMessage = string.Format("Sorry, but Registration Number '{0}' has already been assigned to {1}!", customer.NonIndividual.RegistrationNumber, string.Join(",", foundCustomerMatches.Select(x => { return x.NonIndividual.RegistrationNumber; })));
                                }
                            }
                        }
                        break;
                    }


                    // The throw happens inside the scope and before Merge, so a duplicate leaves
                    // the stored customer unchanged and nothing is saved.
                    if (!reponse)
                    {
                        throw new InvalidOperationException(errMessage);
                    }

                    // Merge receives both the stored entity and the rebuilt aggregate; only the
                    // values set on the aggregate above reach the stored customer through it.
                    _customerRepository.Merge(customerInDb, customer, serviceHeader);
                }

                // The outcome comes only from the save count, not from whether a stored customer
                // was found.
                existingRecord = scope.SaveChanges(serviceHeader) >= 0;
            }

            // This runs after the scope has been disposed, so the broker calls happen only after
            // the save has returned.
            if (existingRecord)
            {
                // The queue entry is keyed by the DTO's Id and tagged with the customer-editing
                // alert trigger.
                var queueDTO = new QueueDTO()
                {
                    RecordId = customerDTO.Id,
                    AppDomainName = serviceHeader.ApplicationDomainName,
                    AccountAlertTrigger = (int)AccountAlertTriggerTypes.CustomerEditing
                };

                // Account alerts for the edit are processed first, then the same DTO is passed on
                // for alternate channel sync.
                _brokerService.ProcessCustomerEditingAccountAlerts(DMLCommand.Update, serviceHeader, queueDTO);

                _brokerService.ProcessBrokerAlternateChannelSyncRequest(DMLCommand.Update, serviceHeader, customerDTO);
            }

            return existingRecord;
        }

        /// <summary>
        /// Returns false when the customer cannot be found; otherwise returns whatever the
        /// alternate channel activation request service reports.
        /// </summary>
        public bool UpdateMandatoryCustomerParameters(Guid customerId, ProductCollectionInfo mandatoryProducts, List<DebitTypeDTO> mandatoryDebitTypes, List<MembershipClassAlternateChannelDTO> mandatoryAlternateChannels, int moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            bool reponse = false;
            // The customer is resolved by Id first, so the sync call always receives an existing
            // customer.
            var customer = FindCustomer(customerId, serviceHeader);

            if (customer != null)
            {
                // The mandatory products, debit types and alternate channels are passed through
                // unchanged, with null for the argument before the module navigation code.
                reponse = _alternateChannelActivationRequestAppService.SyncMandatoryCustomerEnrollmentSpecifications(customer, mandatoryProducts, mandatoryDebitTypes, mandatoryAlternateChannels, null, moduleNavigationItemCode, serviceHeader);

            }

            return reponse;
        }

        /// <summary>
        /// Returns false without opening a scope for a null DTO or an empty Id; otherwise returns
        /// the save result.
        /// </summary>
        public bool UpdatePartnershipMember(PartnershipMemberDTO partnershipMemberDTO, ServiceHeader serviceHeader)
        {
            if (partnershipMemberDTO == null || partnershipMemberDTO.Id == Guid.Empty)
                return false;

            using (var scope = _dbContextScopeFactory.Create())
            {
                // Check whether the partnershipMember has been created
                var current = _partnershipMemberRepository.Get(partnershipMemberDTO.Id, serviceHeader);

                // A missing partnership member skips the merge but still reaches the save below,
                // whose result is returned.
                if (current != null)
                {
                    // Create the Address value type
                    var address = new Address(partnershipMemberDTO.AddressAddressLine1, partnershipMemberDTO.AddressAddressLine2,
                        partnershipMemberDTO.AddressStreet, partnershipMemberDTO.AddressPostalCode, partnershipMemberDTO.AddressCity,
                        partnershipMemberDTO.AddressEmail, partnershipMemberDTO.AddressLandLine, partnershipMemberDTO.AddressMobileLine,
                        partnershipMemberDTO.AddressInternet);

                    // Create the PartnershipMember aggregate
                    var partnershipMember = PartnershipMemberFactory.CreatePartnershipMember(
                         partnershipMemberDTO.PartnershipId, partnershipMemberDTO.Salutation, partnershipMemberDTO.FirstName, partnershipMemberDTO.LastName,
                        partnershipMemberDTO.Family, partnershipMemberDTO.Clan, partnershipMemberDTO.EthnicGroup, partnershipMemberDTO.Nationality, partnershipMemberDTO.IdentityCardType, partnershipMemberDTO.IdentityCardNumber,
                        partnershipMemberDTO.IdentityCardSerialNumber, partnershipMemberDTO.Gender, partnershipMemberDTO.Relationship,
                        address, partnershipMemberDTO.Remarks, partnershipMemberDTO.Signatory);

                    // Image ids are kept from the stored member, with a new sequential GUID in
                    // place of any null, as in the customer update.
                    partnershipMember.PassportImageId = current.PassportImageId == null ? IdentityGenerator.NewSequentialGuid() : current.PassportImageId;
                    partnershipMember.SignatureImageId = current.SignatureImageId == null ? IdentityGenerator.NewSequentialGuid() : current.SignatureImageId;
                    partnershipMember.IdentityCardBackSideImageId = current.IdentityCardBackSideImageId == null ? IdentityGenerator.NewSequentialGuid() : current.IdentityCardBackSideImageId;
                    partnershipMember.IdentityCardFrontSideImageId = current.IdentityCardFrontSideImageId == null ? IdentityGenerator.NewSequentialGuid() : current.IdentityCardFrontSideImageId;

                    // The rebuilt member is merged into the stored one inside the same scope that
                    // is saved next.
                    _partnershipMemberRepository.Merge(current, partnershipMember, serviceHeader);
                }
                // True whenever the save reports zero or more changes, whether or not a member was
                // found.
                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Follows the same steps as the partnership member update, building the member from its
        /// corporation, member type and customer Id.
        /// </summary>
        public bool UpdateCorporationMember(CorporationMemberDTO corporationMemberDTO, ServiceHeader serviceHeader)
        {
            // A null DTO or empty Id returns false before any database access.
            if (corporationMemberDTO == null || corporationMemberDTO.Id == Guid.Empty)
                return false;

            using (var scope = _dbContextScopeFactory.Create())
            {
                // Check whether the corporationMember has been created
                var current = _corporationMemberRepository.Get(corporationMemberDTO.Id, serviceHeader);

                // Without a stored corporation member, nothing is merged, yet the scope is still
                // saved and its result returned.
                if (current != null)
                {
                    // Create the Address value type
                    var address = new Address(corporationMemberDTO.AddressAddressLine1, corporationMemberDTO.AddressAddressLine2,
                        corporationMemberDTO.AddressStreet, corporationMemberDTO.AddressPostalCode, corporationMemberDTO.AddressCity,
                        corporationMemberDTO.AddressEmail, corporationMemberDTO.AddressLandLine, corporationMemberDTO.AddressMobileLine,
                        corporationMemberDTO.AddressInternet);

                    // Create the CorporationMember aggregate
                    var corporationMember = CorporationMemberFactory.CreateCorporationMember(
                        corporationMemberDTO.CorporationId, corporationMemberDTO.MemberType, corporationMemberDTO.CustomerId,
                         corporationMemberDTO.Salutation, corporationMemberDTO.FirstName, corporationMemberDTO.LastName,
                        corporationMemberDTO.Family, corporationMemberDTO.Clan, corporationMemberDTO.EthnicGroup, corporationMemberDTO.Nationality, corporationMemberDTO.IdentityCardType, corporationMemberDTO.IdentityCardNumber,
                        corporationMemberDTO.IdentityCardSerialNumber, corporationMemberDTO.Gender, corporationMemberDTO.Relationship,
                        address, corporationMemberDTO.Remarks, corporationMemberDTO.Signatory);

                    // Each image slot keeps the stored id or gets a new sequential GUID when the
                    // stored one is null.
                    corporationMember.PassportImageId = current.PassportImageId == null ? IdentityGenerator.NewSequentialGuid() : current.PassportImageId;
                    corporationMember.SignatureImageId = current.SignatureImageId == null ? IdentityGenerator.NewSequentialGuid() : current.SignatureImageId;
                    corporationMember.IdentityCardBackSideImageId = current.IdentityCardBackSideImageId == null ? IdentityGenerator.NewSequentialGuid() : current.IdentityCardBackSideImageId;
                    corporationMember.IdentityCardFrontSideImageId = current.IdentityCardFrontSideImageId == null ? IdentityGenerator.NewSequentialGuid() : current.IdentityCardFrontSideImageId;

                    // The merge happens before the save, so the rebuilt values are committed by
                    // the save that follows.
                    _corporationMemberRepository.Merge(current, corporationMember, serviceHeader);
                }
                // Returns true when the save reports zero or more changes, so a missing member can
                // still yield true.
                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }
    }
}
