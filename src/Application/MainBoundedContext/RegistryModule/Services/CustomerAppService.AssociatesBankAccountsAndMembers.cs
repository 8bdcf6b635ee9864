/*
 * Exposes customer-related records (associates, bank accounts, next of kin, partnership members
 * and corporation members) as DTO-based operations on the shared CustomerAppService. Each write
 * opens a scope from _dbContextScopeFactory, builds a domain entity through that aggregate's
 * factory, hands it to the matching repository, then calls SaveChanges on the scope. Each read
 * opens a read-only scope and projects entities to DTOs. The paged finders all follow one pattern:
 * a specification keyed by an owner id and search text, ordering on SequentialId, and a
 * PageCollectionInfo that echoes the caller's page index and size. Adding a nominee next of kin is
 * the one operation that first reads existing records to keep total nominated percentages within
 * 100.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valrezo.EntityFramework.Interfaces;
using Infrastructure.Crosscutting.Framework.Utils;
using Domain.Seedwork;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAssociateAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerBankAccountAgg;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.RegistryModule;
using Domain.MainBoundedContext.RegistryModule.Aggregates.NextOfKinAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.NextOfKinHistoryAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.PartnershipMemberAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CorporationMemberAgg;
using Domain.MainBoundedContext.ValueObjects;
using Application.MainBoundedContext.DTO.Extensions;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    public partial class CustomerAppService : ICustomerAppService
    {
        #region Methods
        /// <summary>
        /// Replaces the stored associate's data with the DTO's values and reports whether saving
        /// finished; it returns false when the input is rejected or no associate has the DTO's Id.
        /// </summary>
        public bool UpdateAssociate(CustomerAssociateDTO customerAssociateDTO, ServiceHeader serviceHeader)
        {
            bool entityUpdated = false;
            // A null DTO, an empty Id or an empty CustomerId is rejected before any scope is
            // opened, so nothing is read or written.
            if (customerAssociateDTO == null || customerAssociateDTO.Id == Guid.Empty || customerAssociateDTO.CustomerId == Guid.Empty)
            {
                return entityUpdated;
            }

            // The read, the merge and SaveChanges share this one writable scope, so the merge is
            // persisted in the same unit of work that loaded the old entity.
            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                // When nothing is found for the Id, the if below is skipped and entityUpdated
                // keeps its false value without a save.
                var oldAssociate = this._customerAssociateRepository.Get(customerAssociateDTO.Id, serviceHeader);
                if (oldAssociate != null)
                {
                    // A fresh entity is built from the DTO fields and used only as the source of
                    // new values; the repository's Merge applies it onto the loaded entity.
                    var updatedAssociate = CustomerAssociateFactory.CreateCustomerAssociate(customerAssociateDTO.CustomerId, customerAssociateDTO.AssociateId, customerAssociateDTO.Relationship, customerAssociateDTO.Remarks);
                    this._customerAssociateRepository.Merge(oldAssociate, updatedAssociate, serviceHeader);
                    // Any non-negative count from SaveChanges counts as success, so a save that
                    // changes zero rows still makes this true.
                    entityUpdated = dbContextScope.SaveChanges(serviceHeader) >= 0;
                }

            }

            return entityUpdated;
        }

        /// <summary>
        /// Returns the associate with the given id as a DTO, or null for Guid.Empty or an id with
        /// no stored record.
        /// </summary>
        public CustomerAssociateDTO FindAssociate(Guid associateId, ServiceHeader serviceHeader)
        {
            // An empty id returns null straight away, without opening a scope.
            if (associateId != Guid.Empty)
            {
                // The read-only scope is disposed on both return paths inside this using block.
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var associate = this._customerAssociateRepository.Get(associateId, serviceHeader);
                    if (associate != null)
                    {
                        return associate.ProjectedAs<CustomerAssociateDTO>();
                    }

                    return null;
                }

            }

            return null;
        }

        /// <summary>
        /// Returns one page of a customer's associates that match the text, with ItemsCount taken
        /// from the repository's total and PageIndex and PageSize copied from the arguments.
        /// </summary>
        public PageCollectionInfo<CustomerAssociateDTO> FindAssociatesByCustomerIdAndFilterInPage(Guid customerId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = CustomerAssociateSpecifications.AssociateWithTextAndCustomerId(customerId, text);
                // Ordering is fixed on the SequentialId column, so pages stay in the same order
                // between calls.
                var orderByExpression = new List<string>() { "SequentialId" };
                var fetchPaged = this._customerAssociateRepository.AllMatchingPaged(specification, pageIndex, pageSize,
                    orderByExpression, true, serviceHeader);

                // A null result from the repository yields null, not an empty page, so callers
                // must check for null.
                if (fetchPaged != null)
                {
                    var customerAssociateDTOCollection = fetchPaged.PageCollection.ProjectedAsCollection<CustomerAssociateDTO>();
                    var totalRowCount = fetchPaged.ItemsCount;

                    // PageIndex and PageSize come from the request, not from the repository, so
                    // they show what was asked for even when the page holds fewer items.
                    return new PageCollectionInfo<CustomerAssociateDTO>()
                    {
                        PageCollection = customerAssociateDTOCollection,
                        ItemsCount = totalRowCount,
                        PageIndex = pageIndex,
                        PageSize = pageSize,
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Creates and saves a bank account for the DTO's customer and returns the saved entity as
        /// a DTO; a null DTO returns null and opens no scope.
        /// </summary>
        public CustomerBankAccountDTO AddBankAccount(CustomerBankAccountDTO customerBankAccountDTO, ServiceHeader serviceHeader)
        {
            if (customerBankAccountDTO != null)
            {
                using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
                {
                    // Unlike UpdateBankAccount, no id checks run here; the factory receives
                    // CustomerId and BankBranchId as given.
                    var itemToAdd = CustomerBankAccountFactory.CreateCustomerBankAccount(customerBankAccountDTO.CustomerId,
                        customerBankAccountDTO.BankBranchId,
                        customerBankAccountDTO.AccountNumber,
                        customerBankAccountDTO.Remarks);

                    this._customerBankAccountRepository.Add(itemToAdd, serviceHeader);

                    // The SaveChanges count is ignored here; the projection below runs once the
                    // save returns without throwing.
                    dbContextScope.SaveChanges(serviceHeader);
                    // The projection is taken from the entity, not the input DTO, so values the
                    // factory sets on the entity appear in the result.
                    return itemToAdd.ProjectedAs<CustomerBankAccountDTO>();
                }
            }

            return null;
        }

        /// <summary>
        /// Same flow as UpdateAssociate: validate ids, load the stored bank account, merge in a
        /// factory-built copy, and save within one scope.
        /// </summary>
        public bool UpdateBankAccount(CustomerBankAccountDTO customerBankAccountDTO, ServiceHeader serviceHeader)
        {
            bool entityUpdated = false;
            // A null DTO, an empty Id or an empty CustomerId returns false before the database is
            // touched.
            if (customerBankAccountDTO == null || customerBankAccountDTO.Id == Guid.Empty || customerBankAccountDTO.CustomerId == Guid.Empty)
            {
                return entityUpdated;
            }

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                var oldBankAccount = this._customerBankAccountRepository.Get(customerBankAccountDTO.Id, serviceHeader);
                if (oldBankAccount != null)
                {
                    // The replacement entity carries CustomerId, BankBranchId, AccountNumber and
                    // Remarks from the DTO; Merge copies them onto oldBankAccount.
                    var updatedBankAccount = CustomerBankAccountFactory.CreateCustomerBankAccount(customerBankAccountDTO.CustomerId,
                        customerBankAccountDTO.BankBranchId,
                        customerBankAccountDTO.AccountNumber,
                        customerBankAccountDTO.Remarks);

                    this._customerBankAccountRepository.Merge(oldBankAccount, updatedBankAccount, serviceHeader);
                    // As in UpdateAssociate, a zero count from SaveChanges still reports true.
                    entityUpdated = dbContextScope.SaveChanges(serviceHeader) >= 0;
                }

            }

            return entityUpdated;
        }

        /// <summary>
        /// Returns the bank account with the given id as a DTO, or null when the id is empty or no
        /// record is found.
        /// </summary>
        public CustomerBankAccountDTO FindBankAccount(Guid bankAccountId, ServiceHeader serviceHeader)
        {
            if (bankAccountId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var bankAccount = this._customerBankAccountRepository.Get(bankAccountId, serviceHeader);
                    if (bankAccount != null)
                    {
                        return bankAccount.ProjectedAs<CustomerBankAccountDTO>();
                    }

                    return null;
                }

            }

            return null;
        }

        /// <summary>
        /// Same paging pattern as the associate finder, using the bank account specification for
        /// this customer and text.
        /// </summary>
        public PageCollectionInfo<CustomerBankAccountDTO> FindBankAccountsByCustomerIdAndFilterInPage(Guid customerId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = CustomerBankAccountSpecifications.BankAccountWithTextAndCustomerId(customerId, text);
                var orderByExpression = new List<string>() { "SequentialId" };
                var fetchPaged = this._customerBankAccountRepository.AllMatchingPaged(specification, pageIndex, pageSize,
                    orderByExpression, true, serviceHeader);

                // When the repository gives back null, the method returns null rather than an
                // empty PageCollectionInfo.
                if (fetchPaged != null)
                {
                    var customerBankAccountDTOCollection = fetchPaged.PageCollection.ProjectedAsCollection<CustomerBankAccountDTO>();
                    var totalRowCount = fetchPaged.ItemsCount;

                    return new PageCollectionInfo<CustomerBankAccountDTO>()
                    {
                        PageCollection = customerBankAccountDTOCollection,
                        ItemsCount = totalRowCount,
                        PageIndex = pageIndex,
                        PageSize = pageSize,
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Adds a next of kin together with a history record, first enforcing that nominee
        /// percentages for the customer do not go above 100.
        /// </summary>
        public NextOfKinDTO AddNextOfKin(NextOfKinDTO nextOfKinDTO, ServiceHeader serviceHeader)
        {
            // The apportionment check runs only for nominees; a record that is not a nominee skips
            // it no matter what NominatedPercentage it carries.
            if (nextOfKinDTO != null && nextOfKinDTO.IsNominee)
            {
                // This read happens before the writable scope below is opened, so the check and
                // the insert are not in the same unit of work.
                var nextOfKinCollection = this.FindNextOfKinCollection(nextOfKinDTO.CustomerId, serviceHeader);
                if (nextOfKinCollection != null && nextOfKinCollection.Any())
                {
                    // The DTO's own Id is left out, so a record already in the collection is not
                    // counted twice; entries that are not nominees are left out as well.
                    var sumOfOtherNominees = nextOfKinCollection.Where(x => x.Id != nextOfKinDTO.Id && x.IsNominee).Sum(x => x.NominatedPercentage);
                    // For example, with existing nominees at 40 and 35 the sum is 75; a new
                    // nominee at 25 gives exactly 100 and passes, while 30 gives 105 and throws.
                    if ((nextOfKinDTO.NominatedPercentage + sumOfOtherNominees) > 100)
                    {
                        throw new InvalidOperationException("Invalid apportionment - greater than 100%!");
                    }
                }
            }
            
            // Reaching this point means the nominee check passed or did not apply; a null DTO
            // falls through and returns null.
            if (nextOfKinDTO != null)
            {
                using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
                {
                    // The history record is queued in the finally block, so it is built and added
                    // whether or not this block throws; if it does throw, the exception carries on
                    // past the finally and SaveChanges is not reached.
                    try
                    {
                        var addressToInsert = new Address(nextOfKinDTO.AddressAddressLine1,
                            nextOfKinDTO.AddressAddressLine2,
                            nextOfKinDTO.AddressStreet,
                            nextOfKinDTO.AddressPostalCode,
                            nextOfKinDTO.AddressCity,
                            nextOfKinDTO.AddressEmail,
                            nextOfKinDTO.AddressLandLine,
                            nextOfKinDTO.AddressMobileLine,
                            nextOfKinDTO.AddressInternet);

                        // The factory takes integers, so each enum on the DTO is cast to int for
                        // Salutation, EducationLevel, IdentityCardType, Gender, Relationship and
                        // VitalStatus.
                        var itemToAdd = NextOfKinFactory.CreateNextOfKin(nextOfKinDTO.CustomerId,
                            (int)nextOfKinDTO.Salutation,
                            nextOfKinDTO.FirstName,
                            nextOfKinDTO.LastName,
                            nextOfKinDTO.BirthDate,
                            (int)nextOfKinDTO.EducationLevel,
                            (int)nextOfKinDTO.IdentityCardType,
                            nextOfKinDTO.IdentityCardNumber,
                            nextOfKinDTO.IdentityCardSerialNumber,
                            (int)nextOfKinDTO.Gender,
                            (int)nextOfKinDTO.Relationship,
                            addressToInsert,
                            nextOfKinDTO.NominatedPercentage,
                            (int)nextOfKinDTO.VitalStatus,
                            nextOfKinDTO.VitalStatusDate,
                            nextOfKinDTO.Remarks);

                        // These four flags are not factory arguments, so they are set on the
                        // entity after it is created.
                        itemToAdd.IsNextOfKin = nextOfKinDTO.IsNextOfKin;
                        itemToAdd.IsNominee = nextOfKinDTO.IsNominee;
                        itemToAdd.IsBenevolentChild = nextOfKinDTO.IsBenevolentChild;
                        itemToAdd.IsBenevolentSpouse = nextOfKinDTO.IsBenevolentSpouse;

                        this._nextOfKinRepository.Add(itemToAdd, serviceHeader);

                    }
                    finally
                    {
                        // A separate Address instance is built for the history record from the
                        // same DTO fields, so the two entities do not share one value object.
                        var historyAddressToInsert = new Address(nextOfKinDTO.AddressAddressLine1,
                            nextOfKinDTO.AddressAddressLine2,
                            nextOfKinDTO.AddressStreet,
                            nextOfKinDTO.AddressPostalCode,
                            nextOfKinDTO.AddressCity,
                            nextOfKinDTO.AddressEmail,
                            nextOfKinDTO.AddressLandLine,
                            nextOfKinDTO.AddressMobileLine,
                            nextOfKinDTO.AddressInternet);

                        // The history record mirrors the next-of-kin arguments, but its remarks
                        // are prefixed with "<Insert>" (remarks "spouse" become "<Insert>spouse",
                        // and null remarks become just "<Insert>"), and serviceHeader is also
                        // passed to the factory.
                        var historyItemToAdd = NextOfKinHistoryFactory.CreateNextOfKinHistory(nextOfKinDTO.CustomerId,
                            (int)nextOfKinDTO.Salutation,
                            nextOfKinDTO.FirstName,
                            nextOfKinDTO.LastName,
                            nextOfKinDTO.BirthDate,
                            (int)nextOfKinDTO.EducationLevel,
                            (int)nextOfKinDTO.IdentityCardType,
                            nextOfKinDTO.IdentityCardNumber,
                            nextOfKinDTO.IdentityCardSerialNumber,
                            (int)nextOfKinDTO.Gender,
                            (int)nextOfKinDTO.Relationship,
                            historyAddressToInsert,
                            nextOfKinDTO.NominatedPercentage,
                            (int)nextOfKinDTO.VitalStatus,
                            nextOfKinDTO.VitalStatusDate,
                            "<Insert>" +  nextOfKinDTO.Remarks,
                            serviceHeader);

                        historyItemToAdd.IsNextOfKin = nextOfKinDTO.IsNextOfKin;
                        historyItemToAdd.IsNominee = nextOfKinDTO.IsNominee;
                        historyItemToAdd.IsBenevolentChild = nextOfKinDTO.IsBenevolentChild;
                        historyItemToAdd.IsBenevolentSpouse = nextOfKinDTO.IsBenevolentSpouse;
                        // Both adds are pending in the same scope, so the single SaveChanges below
                        // stores the next of kin and its history together.
                        this._nextOfKinHistoryRepository.Add(historyItemToAdd, serviceHeader);
                    }

                    // The SaveChanges count is not checked; success is shown only by the method
                    // returning rather than throwing.
                    dbContextScope.SaveChanges(serviceHeader);
                }

                // The result is projected from the incoming DTO, not from itemToAdd, so values set
                // only on the new entity are not read back here.
                return nextOfKinDTO.ProjectedAs<NextOfKinDTO>();
            }

            return null;
        }

        /// <summary>
        /// Returns one page of a customer's next-of-kin records that match the text, ordered by
        /// SequentialId, or null when the repository returns null.
        /// </summary>
        public PageCollectionInfo<NextOfKinDTO> FindNextOfKinsByCustomerIdAndFilterInPage(Guid customerId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = NextOfKinSpecifications.NextOfKinWithTextAndCustomerId(customerId, text);
                var orderByExpression = new List<string>() { "SequentialId" };
                var fetchPaged = this._nextOfKinRepository.AllMatchingPaged(specification, pageIndex, pageSize,
                    orderByExpression, true, serviceHeader);

                if (fetchPaged != null)
                {
                    var nextOfKinDTOCollection = fetchPaged.PageCollection.ProjectedAsCollection<NextOfKinDTO>();
                    var totalRowCount = fetchPaged.ItemsCount;

                    return new PageCollectionInfo<NextOfKinDTO>()
                    {
                        PageCollection = nextOfKinDTOCollection,
                        ItemsCount = totalRowCount,
                        PageIndex = pageIndex,
                        PageSize = pageSize,
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Returns the next of kin with the given id as a DTO, or null for Guid.Empty or an unknown
        /// id.
        /// </summary>
        public NextOfKinDTO FindNextOfKin(Guid nextOfKinId, ServiceHeader serviceHeader)
        {
            if (nextOfKinId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var nextOfKin = this._nextOfKinRepository.Get(nextOfKinId, serviceHeader);
                    if (nextOfKin != null)
                    {
                        return nextOfKin.ProjectedAs<NextOfKinDTO>();
                    }

                    return null;
                }

            }

            return null;
        }

        /// <summary>
        /// Saves a new member under the DTO's PartnershipId and returns a projection of the input
        /// DTO; a null DTO returns null.
        /// </summary>
        public PartnershipMemberDTO AddPartnershipMember(PartnershipMemberDTO partnershipMemberDTO, ServiceHeader serviceHeader)
        {
            if (partnershipMemberDTO != null)
            {
                using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
                {
                    // The nine address fields are read from the DTO in the order the Address
                    // constructor takes them.
                    var addressToInsert = new Address(partnershipMemberDTO.AddressAddressLine1,
                        partnershipMemberDTO.AddressAddressLine2,
                        partnershipMemberDTO.AddressStreet,
                        partnershipMemberDTO.AddressPostalCode,
                        partnershipMemberDTO.AddressCity,
                        partnershipMemberDTO.AddressEmail,
                        partnershipMemberDTO.AddressLandLine,
                        partnershipMemberDTO.AddressMobileLine,
                        partnershipMemberDTO.AddressInternet);

                    // Unlike the next-of-kin factory, the enum-like fields are passed straight
                    // through without int casts, and Signatory is the last argument.
                    var itemToAdd = PartnershipMemberFactory.CreatePartnershipMember(partnershipMemberDTO.PartnershipId,
                        partnershipMemberDTO.Salutation,
                        partnershipMemberDTO.FirstName,
                        partnershipMemberDTO.LastName,
                        partnershipMemberDTO.Family,
                        partnershipMemberDTO.Clan,
                        partnershipMemberDTO.EthnicGroup,
                        partnershipMemberDTO.Nationality,
                        partnershipMemberDTO.IdentityCardType,
                        partnershipMemberDTO.IdentityCardNumber,
                        partnershipMemberDTO.IdentityCardSerialNumber,
                        partnershipMemberDTO.Gender,
                        partnershipMemberDTO.Relationship,
                        addressToInsert,
                        partnershipMemberDTO.Remarks,
                        partnershipMemberDTO.Signatory);

                    // Each of the four image ids gets its own new sequential Guid, whatever the
                    // DTO holds for them.
                    itemToAdd.PassportImageId = IdentityGenerator.NewSequentialGuid();
                    itemToAdd.SignatureImageId = IdentityGenerator.NewSequentialGuid();
                    itemToAdd.IdentityCardBackSideImageId = IdentityGenerator.NewSequentialGuid();
                    itemToAdd.IdentityCardFrontSideImageId = IdentityGenerator.NewSequentialGuid();
                    

                    // Add and SaveChanges run in the same writable scope opened above.
                    this._partnershipMemberRepository.Add(itemToAdd, serviceHeader);

                    dbContextScope.SaveChanges(serviceHeader);
                    // The returned DTO comes from the input, so the image ids generated above are
                    // not read back into it here.
                    return partnershipMemberDTO.ProjectedAs<PartnershipMemberDTO>();
                }
            }

            return null;
        }

        /// <summary>
        /// The partnershipId argument is the owner id given to the specification together with the
        /// text; the paging pattern matches the other finders.
        /// </summary>
        public PageCollectionInfo<PartnershipMemberDTO> FindPartnershipMembersByCustomerIdAndFilterInPage(Guid partnershipId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The specification gets partnershipId and text; which members match is decided
                // inside PartnershipMemberSpecifications.
                var specification = PartnershipMemberSpecifications.PartnershipMemberWithTextAndCustomerId(partnershipId, text);
                var orderByExpression = new List<string>() { "SequentialId" };
                var fetchPaged = this._partnershipMemberRepository.AllMatchingPaged(specification, pageIndex, pageSize,
                    orderByExpression, true, serviceHeader);

                if (fetchPaged != null)
                {
                    var partnershipMemberDTOCollection = fetchPaged.PageCollection.ProjectedAsCollection<PartnershipMemberDTO>();
                    var totalRowCount = fetchPaged.ItemsCount;

                    return new PageCollectionInfo<PartnershipMemberDTO>()
                    {
                        PageCollection = partnershipMemberDTOCollection,
                        ItemsCount = totalRowCount,
                        PageIndex = pageIndex,
                        PageSize = pageSize,
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Same flow as AddPartnershipMember, but under a CorporationId and with MemberType and
        /// CustomerId also passed to the factory.
        /// </summary>
        public CorporationMemberDTO AddCorporationMember(CorporationMemberDTO corporationMemberDTO, ServiceHeader serviceHeader)
        {
            if (corporationMemberDTO != null)
            {
                using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
                {
                    var addressToInsert = new Address(corporationMemberDTO.AddressAddressLine1,
                        corporationMemberDTO.AddressAddressLine2,
                        corporationMemberDTO.AddressStreet,
                        corporationMemberDTO.AddressPostalCode,
                        corporationMemberDTO.AddressCity,
                        corporationMemberDTO.AddressEmail,
                        corporationMemberDTO.AddressLandLine,
                        corporationMemberDTO.AddressMobileLine,
                        corporationMemberDTO.AddressInternet);

                    // CustomerId is passed in addition to CorporationId, next to MemberType.
                    var itemToAdd = CorporationMemberFactory.CreateCorporationMember(corporationMemberDTO.CorporationId,
                        corporationMemberDTO.MemberType,
                        corporationMemberDTO.CustomerId,
                        corporationMemberDTO.Salutation,
                        corporationMemberDTO.FirstName,
                        corporationMemberDTO.LastName,
                        corporationMemberDTO.Family,
                        corporationMemberDTO.Clan,
                        corporationMemberDTO.EthnicGroup,
                        corporationMemberDTO.Nationality,
                        corporationMemberDTO.IdentityCardType,
                        corporationMemberDTO.IdentityCardNumber,
                        corporationMemberDTO.IdentityCardSerialNumber,
                        corporationMemberDTO.Gender,
                        corporationMemberDTO.Relationship,
                        addressToInsert,
                        corporationMemberDTO.Remarks,
                        corporationMemberDTO.Signatory);

                    // As for partnership members, four new sequential Guids are set as image ids
                    // after the factory call.
                    itemToAdd.PassportImageId = IdentityGenerator.NewSequentialGuid();
                    itemToAdd.SignatureImageId = IdentityGenerator.NewSequentialGuid();
                    itemToAdd.IdentityCardBackSideImageId = IdentityGenerator.NewSequentialGuid();
                    itemToAdd.IdentityCardFrontSideImageId = IdentityGenerator.NewSequentialGuid();


                    this._corporationMemberRepository.Add(itemToAdd, serviceHeader);

                    dbContextScope.SaveChanges(serviceHeader);
                    // The input DTO is projected and returned, not the saved entity, as in
                    // AddPartnershipMember.
                    return corporationMemberDTO.ProjectedAs<CorporationMemberDTO>();
                }
            }

            return null;
        }

        /// <summary>
        /// Returns one page of a corporation's members that match the text, with the corporationId
        /// given to the specification as the owner id.
        /// </summary>
        public PageCollectionInfo<CorporationMemberDTO> FindCorporationMembersByCustomerIdAndFilterInPage(Guid corporationId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The specification is built from corporationId and text, and ordering is fixed on
                // SequentialId below.
                var specification = CorporationMemberSpecifications.CorporationMemberWithTextAndCustomerId(corporationId, text);
                var orderByExpression = new List<string>() { "SequentialId" };
                var fetchPaged = this._corporationMemberRepository.AllMatchingPaged(specification, pageIndex, pageSize,
                    orderByExpression, true, serviceHeader);

                if (fetchPaged != null)
                {
                    var corporationMemberDTOCollection = fetchPaged.PageCollection.ProjectedAsCollection<CorporationMemberDTO>();
                    var totalRowCount = fetchPaged.ItemsCount;

                    return new PageCollectionInfo<CorporationMemberDTO>()
                    {
                        PageCollection = corporationMemberDTOCollection,
                        ItemsCount = totalRowCount,
                        PageIndex = pageIndex,
                        PageSize = pageSize,
                    };
                }

                // Null from the repository is passed on as null, matching the other paged finders
                // in this class.
                return null;
            }
        }
        #endregion Methods
    }
}
