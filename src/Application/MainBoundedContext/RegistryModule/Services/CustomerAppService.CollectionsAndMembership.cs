/*
 * Applies edits from the client to one customer's records, or to one corporation's members, and
 * returns a page of customers. Most write methods open a database context scope, load entities
 * through the repositories, stage adds, removes or field changes, and commit them all with one
 * SaveChanges call at the end. The member, referee, associate, bank account and credit type
 * methods compare what is stored with what the caller sends. Members are diffed. The other four
 * lists are deleted and then re-created from the incoming list. The two paging methods use a
 * read-only scope and save nothing.
 */
using Dapper;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.BackOfficeModule.Services;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.DTO.ThirdPartyModule;
using Application.MainBoundedContext.ThirdPartyModule.Services;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountHistoryAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CorporationMemberAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAssociateAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerBankAccountAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.RefereeAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Utils;
using Application.MainBoundedContext.AccountsModule.Services;
using CustomerAccountProcedureModuleSpecs = Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg;
using CustomerAccountHistoryProcedureModuleSpecs = Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountHistoryAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CreditTypeAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerCreditTypeAgg;
using Task = System.Threading.Tasks.Task;
using LazyCache;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    public partial class CustomerAppService : ICustomerAppService
    {
        #region CorporationMember

        /// <summary>
        /// Brings a corporation's stored members in line with the incoming list. When members are
        /// already stored, it works out three sets with CorporationMemberDTOEqualityComparer:
        /// matched, to add and to remove. For example, stored {A, B} and incoming {B, C}, where the
        /// comparer equates the two B entries, give matched {B}, add {C} and remove {A}. A matched
        /// entry causes no write. When nothing is stored, every incoming entry is added.
        /// </summary>
        public bool UpdateCorporationMemberCollection(Guid corporationId, List<CorporationMemberDTO> corporationMemberCollection, ServiceHeader serviceHeader)
        {
            var result = false;
            using (var scope = _dbContextScopeFactory.Create())
            {
                var dbCorporationMemberCollection = FindCorporationMemberCollection(corporationId, serviceHeader);
                if (dbCorporationMemberCollection != null && dbCorporationMemberCollection.Any())
                {
                    // Both sequences are deferred. The Intersect and Except calls below only run
                    // when the foreach loops enumerate them.
                    var dbCollection = (from c in (dbCorporationMemberCollection == null ? new List<CorporationMemberDTO>() : dbCorporationMemberCollection)
                                        select c).Select(c => c);

                    // A null incoming list counts as empty. The intersection is then empty,
                    // nothing is added, and every stored member falls into removeCollection.
                    var guiCollection = (from c in (corporationMemberCollection == null ? new List<CorporationMemberDTO>() : corporationMemberCollection)
                                         select c).Select(c => c);

                    // Intersect and Except are set operations, so they yield distinct elements
                    // under the comparer. Incoming entries that the comparer treats as equal
                    // produce one new member, not several.
                    var sameCollection = dbCollection.Intersect(guiCollection, new CorporationMemberDTOEqualityComparer());
                    var addCollection = guiCollection.Except(sameCollection, new CorporationMemberDTOEqualityComparer());
                    var removeCollection = dbCollection.Except(sameCollection, new CorporationMemberDTOEqualityComparer());

                    foreach (var corporatioMemberDTO in addCollection)
                    {                        
                        // The Address value object is built from the flat address fields on the
                        // DTO.
                        var address = new Address(corporatioMemberDTO.AddressAddressLine1, corporatioMemberDTO.AddressAddressLine2, 
                               corporatioMemberDTO.AddressStreet, corporatioMemberDTO.AddressPostalCode, corporatioMemberDTO.AddressCity,
                               corporatioMemberDTO.AddressEmail, corporatioMemberDTO.AddressLandLine, corporatioMemberDTO.AddressMobileLine, 
                               corporatioMemberDTO.AddressInternet);
                        var newCorporationMember = CorporationMemberFactory.CreateCorporationMember(corporationId, corporatioMemberDTO.MemberType,
                            corporatioMemberDTO.CustomerId, corporatioMemberDTO.Salutation, corporatioMemberDTO.FirstName, corporatioMemberDTO.LastName,
                            corporatioMemberDTO.Family, corporatioMemberDTO.Clan, corporatioMemberDTO.EthnicGroup, corporatioMemberDTO.Nationality,
                            corporatioMemberDTO.IdentityCardType, corporatioMemberDTO.IdentityCardNumber, corporatioMemberDTO.IdentityCardSerialNumber, 
                            corporatioMemberDTO.Gender, corporatioMemberDTO.Relationship, address, corporatioMemberDTO.Remarks, corporatioMemberDTO.Signatory);
                        // Each new member gets four freshly generated sequential GUIDs as its
                        // image ids. Any image ids on the DTO are not used.
                        newCorporationMember.PassportImageId = IdentityGenerator.NewSequentialGuid(); 
                        newCorporationMember.SignatureImageId = IdentityGenerator.NewSequentialGuid();
                        newCorporationMember.IdentityCardBackSideImageId = IdentityGenerator.NewSequentialGuid();
                        newCorporationMember.IdentityCardFrontSideImageId = IdentityGenerator.NewSequentialGuid();
                        _corporationMemberRepository.Add(newCorporationMember, serviceHeader);
                    }

                    foreach (var corporationMemberDTO in removeCollection)
                    {
                        // Removal needs the entity, not the DTO, so each one is reloaded by Id. An
                        // id that no longer resolves is skipped without error.
                        var corporationMember = this._corporationMemberRepository.Get(corporationMemberDTO.Id, serviceHeader);
                        if (corporationMember != null)
                        {
                            _corporationMemberRepository.Remove(corporationMember, serviceHeader);
                        }
                    }
                }
                else
                {
                    // This branch runs when the lookup returned null or an empty list. Every
                    // incoming entry is added, with no de-duplication, and a null incoming list
                    // adds nothing.
                    foreach (var corporatioMemberDTO in corporationMemberCollection ?? new List<CorporationMemberDTO>())
                    {                        
                        var address = new Address(corporatioMemberDTO.AddressAddressLine1, corporatioMemberDTO.AddressAddressLine2,
                               corporatioMemberDTO.AddressStreet, corporatioMemberDTO.AddressPostalCode, corporatioMemberDTO.AddressCity,
                               corporatioMemberDTO.AddressEmail, corporatioMemberDTO.AddressLandLine, corporatioMemberDTO.AddressMobileLine,
                               corporatioMemberDTO.AddressInternet);
                        var newCorporationMember = CorporationMemberFactory.CreateCorporationMember(corporationId, corporatioMemberDTO.MemberType,
                            corporatioMemberDTO.CustomerId, corporatioMemberDTO.Salutation, corporatioMemberDTO.FirstName, corporatioMemberDTO.LastName,
                            corporatioMemberDTO.Family, corporatioMemberDTO.Clan, corporatioMemberDTO.EthnicGroup, corporatioMemberDTO.Nationality,
                            corporatioMemberDTO.IdentityCardType, corporatioMemberDTO.IdentityCardNumber, corporatioMemberDTO.IdentityCardSerialNumber,
                            corporatioMemberDTO.Gender, corporatioMemberDTO.Relationship, address, corporatioMemberDTO.Remarks, corporatioMemberDTO.Signatory);
                        newCorporationMember.PassportImageId = IdentityGenerator.NewSequentialGuid();
                        newCorporationMember.SignatureImageId = IdentityGenerator.NewSequentialGuid();
                        newCorporationMember.IdentityCardBackSideImageId = IdentityGenerator.NewSequentialGuid();
                        newCorporationMember.IdentityCardFrontSideImageId = IdentityGenerator.NewSequentialGuid();
                        _corporationMemberRepository.Add(newCorporationMember, serviceHeader);
                    }
                }

                // The comparison is true for any non-negative count, so a save that changes no
                // rows still returns true.
                result = (scope.SaveChanges(serviceHeader) >= 0);
            }

            return result;
        }

        #endregion CorporationMember

        #region Referee

        /// <summary>
        /// Replaces a customer's referees wholesale. Every stored referee is removed and one new
        /// referee is created per incoming DTO, all committed in one save. A null or empty list
        /// therefore clears them all. If no customer is found, nothing is staged but the save still
        /// runs and returns true.
        /// </summary>
        public bool UpdateRefereeCollection(Guid customerId, List<RefereeDTO> refereeCollection, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.Create())
            {
                var customer = this._customerRepository.Get(customerId, serviceHeader);
                if (customer != null)
                {
                    var refereeDTOCollection = this.FindRefereeCollection(customer.Id, serviceHeader);
                    //Remove old records
                    if (refereeDTOCollection != null && refereeDTOCollection.Any())
                    {
                        foreach (var refereeDTO in refereeDTOCollection)
                        {
                            // The lookup yields DTOs, so each is reloaded as an entity before
                            // Remove. Ids that do not resolve are skipped.
                            var referee = this._refereeRepository.Get(refereeDTO.Id, serviceHeader);
                            if (referee != null)
                            {
                                this._refereeRepository.Remove(referee, serviceHeader);
                            }
                        }
                    }
                    //Add new records
                    if (refereeCollection != null && refereeCollection.Any())
                    {
                        foreach (var refereeDTO in refereeCollection)
                        {
                            // Only WitnessId and Remarks are taken from the incoming DTO. Any Id
                            // it carries is ignored, so re-sent referees get new identities.
                            var newReferee = RefereeFactory.CreateReferee(customer.Id, refereeDTO.WitnessId, refereeDTO.Remarks);
                            this._refereeRepository.Add(newReferee, serviceHeader);
                        }
                    }
                }

                // Removes and adds are committed together, so the old and new lists are written in
                // the same save.
                return (scope.SaveChanges(serviceHeader) >= 0);
            }
        }

        #endregion Referee

        #region CustomerAssociate

        /// <summary>
        /// Replaces a customer's associates by the same remove-all then add-all sequence as the
        /// referee update. A null or empty list clears them, and an unknown customer still yields
        /// true.
        /// </summary>
        public bool UpdateAssociateCollection(Guid customerId, List<CustomerAssociateDTO> associateCollection, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.Create())
            {
                var customer = this._customerRepository.Get(customerId, serviceHeader);
                if (customer != null)
                {
                    var associateDTOCollection = this.FindAssociateCollection(customer.Id, serviceHeader);
                    //Remove old records
                    if (associateDTOCollection != null && associateDTOCollection.Any())
                    {
                        foreach (var associateDTO in associateDTOCollection)
                        {
                            // Each stored associate DTO is reloaded by Id because Remove takes the
                            // entity. Missing ones are skipped.
                            var customerAssociate = this._customerAssociateRepository.Get(associateDTO.Id, serviceHeader);
                            if (customerAssociate != null)
                            {
                                this._customerAssociateRepository.Remove(customerAssociate, serviceHeader);
                            }
                        }
                    }
                    //Add new records
                    if (associateCollection != null && associateCollection.Any())
                    {
                        foreach (var associateDTO in associateCollection)
                        {
                            // Only AssociateId, Relationship and Remarks are copied from the
                            // incoming DTO onto a new associate linked to the customer.
                            var newReferee = CustomerAssociateFactory.CreateCustomerAssociate(customer.Id, associateDTO.AssociateId, associateDTO.Relationship, associateDTO.Remarks);
                            this._customerAssociateRepository.Add(newReferee, serviceHeader);
                        }
                    }
                }

                return (scope.SaveChanges(serviceHeader) >= 0);
            }
        }

        #endregion CustomerAssociate

        #region CustomerBankAccount

        /// <summary>
        /// Replaces a customer's bank accounts by removing every stored one and adding one per
        /// incoming DTO, in one save. Null or empty input leaves the customer with none.
        /// </summary>
        public bool UpdateBankAccountCollection(Guid customerId, List<CustomerBankAccountDTO> bankAccountCollection, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.Create())
            {
                var customer = this._customerRepository.Get(customerId, serviceHeader);
                if (customer != null)
                {
                    var bankAccountDTOCollection = this.FindBankAccountCollection(customer.Id, serviceHeader);
                    //Remove old records
                    if (bankAccountDTOCollection != null && bankAccountDTOCollection.Any())
                    {
                        foreach (var bankAccountDTO in bankAccountDTOCollection)
                        {
                            // The entity is fetched by the DTO's Id so that it can be removed. An
                            // id that does not resolve is skipped.
                            var customerBankAccount = this._customerBankAccountRepository.Get(bankAccountDTO.Id, serviceHeader);
                            if (customerBankAccount != null)
                            {
                                this._customerBankAccountRepository.Remove(customerBankAccount, serviceHeader);
                            }
                        }
                    }
                    //Add new records
                    if (bankAccountCollection != null && bankAccountCollection.Any())
                    {
                        foreach (var bankAccountDTO in bankAccountCollection)
                        {
                            // New bank accounts take only BankBranchId, AccountNumber and Remarks
                            // from the DTO.
                            var newCustomerBankAccount = CustomerBankAccountFactory.CreateCustomerBankAccount(customer.Id, bankAccountDTO.BankBranchId,
                                bankAccountDTO.AccountNumber, bankAccountDTO.Remarks);
                            this._customerBankAccountRepository.Add(newCustomerBankAccount, serviceHeader);
                        }
                    }
                }

                return (scope.SaveChanges(serviceHeader) >= 0);
            }
        }

        #endregion CustomerBankAccount

        #region CustomerDutyStation

        /// <summary>
        /// Points a customer at a duty station and re-enables the customer's record. It returns
        /// false without touching the database when the DTO is null, the duty station id is missing
        /// or empty, or the duty station cannot be found.
        /// </summary>
        public bool UpdateCustomerDutyStation(CustomerDTO customerDTO, ServiceHeader serviceHeader)
        {
            var result = false;
            if (customerDTO == null || !customerDTO.DutyStationId.HasValue || customerDTO.DutyStationId == Guid.Empty)
                return result;

            // The duty station is looked up before the write scope is opened, and the id stored on
            // the customer comes from the found record. When no customer matches, the save still
            // runs and returns true.
            var dutyStationDTO = this._dutyStationAppService.FindDutyStation(customerDTO.DutyStationId.Value, serviceHeader);
            if (dutyStationDTO != null)
            {
                using (var scope = _dbContextScopeFactory.Create())
                {
                    var customer = this._customerRepository.Get(customerDTO.Id, serviceHeader);
                    if (customer != null)
                    {
                        customer.DutyStationId = dutyStationDTO.Id;
                        customer.RecordStatus = (int)EnableStatus.Enabled;
                    }

                    result = (scope.SaveChanges(serviceHeader) >= 0);
                }
            }

            return result;
        }

        /// <summary>
        /// Clears the duty station on each listed customer and re-enables their records, committing
        /// all of them in one save. The list itself must not be null, because the loop enumerates
        /// it directly.
        /// </summary>
        public bool ResetCustomerDutyStation(List<CustomerDTO> customerDTOs, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.Create())
            {
                foreach (var customerDTO in customerDTOs)
                {
                    // Entries with an empty Id are skipped rather than looked up. Ids with no
                    // stored customer are also passed over.
                    if (customerDTO.Id != Guid.Empty)
                    {
                        var customer = this._customerRepository.Get(customerDTO.Id, serviceHeader);
                        if (customer != null)
                        {
                            customer.DutyStationId = null;
                            customer.RecordStatus = (int)EnableStatus.Enabled;
                        }
                    }
                }

                return (scope.SaveChanges(serviceHeader) >= 0);
            }
        }

        #endregion CustomerDutyStation

        #region CustomerBranch

        /// <summary>
        /// Moves a customer to another branch. It returns false early when the DTO is null or its
        /// BranchId is missing or empty. The branch id is written as given, without a lookup.
        /// </summary>
        public bool UpdateCustomerBranch(CustomerDTO customerDTO, ServiceHeader serviceHeader)
        {
            var result = false;
            if (customerDTO == null || !customerDTO.BranchId.HasValue || customerDTO.BranchId == Guid.Empty)
                return result;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var customer = this._customerRepository.Get(customerDTO.Id, serviceHeader);
                if (customer != null)
                {
                    customer.BranchId = customerDTO.BranchId.Value;
                }

                result = (scope.SaveChanges(serviceHeader) >= 0);
            }

            return result;
        }

        #endregion CustomerBranch

        #region Membership

        #region Credit types

        /// <summary>
        /// Replaces a customer's credit type links. Every stored link for the customer is deleted
        /// and one link is created per incoming credit type Id, all in one save. A null or empty
        /// list removes them all, and an unknown customer still returns true.
        /// </summary>
        public bool UpdateCreditTypes(Guid customerId, List<CreditTypeDTO> creditTypeDTOs, ServiceHeader serviceHeader)
        { 
            var result = false;
            using (var scope = _dbContextScopeFactory.Create())
            {
                var customer = this._customerRepository.Get(customerId, serviceHeader);
                if (customer != null)
                {
                    // The links are found by a specification on the customer id. They come back as
                    // entities that go straight to Remove, with no per-item Get as in the
                    // DTO-based methods above.
                    ISpecification<CustomerCreditType> customerCreditTypeSpec = CustomerCreditTypeSpecifications.CustomerCreditTypeWithCustomerId(customerId);
                    var customerCreditTypeCollection = this._customerCreditTypeRepository.AllMatching(customerCreditTypeSpec, serviceHeader);
                    if (customerCreditTypeCollection != null)
                    {
                        customerCreditTypeCollection.ForEach(x => this._customerCreditTypeRepository.Remove(x, serviceHeader));
                    }

                    if (creditTypeDTOs != null && creditTypeDTOs.Any())
                    {
                        foreach (var creditTypeDTO in creditTypeDTOs)
                        {
                            var newCustomerCreditType = CustomerCreditTypeFactory.CreateCustomerCreditType(customer.Id, creditTypeDTO.Id);
                            this._customerCreditTypeRepository.Add(newCustomerCreditType, serviceHeader);
                        }
                    }
                }

                result = (scope.SaveChanges(serviceHeader) >= 0);
            }

            return result;
        }

        #endregion Credit types

        /// <summary>
        /// Reactivates a customer's membership and revives the customer's accounts. It returns
        /// false at once when the DTO is null or its own MembershipStatus already reads Active; the
        /// stored status is not checked for that. The customer's status becomes Active, the
        /// termination date is cleared, the record is enabled and the remarks are overwritten.
        /// </summary>
        public bool ActivateMembership(CustomerDTO customerDTO, ServiceHeader serviceHeader)
        {
            var result = false;
            if (customerDTO == null || customerDTO.MembershipStatus == (int)MembershipStatus.Active)
                return result;

            using (var scope = _dbContextScopeFactory.Create())
            {                
                var customer = this._customerRepository.Get(customerDTO.Id, serviceHeader);
                if (customer != null)
                {
                    customer.MembershipStatus = (int)MembershipStatus.Active;
                    customer.MembershipTerminationDate = null;
                    customer.RecordStatus = (int)EnableStatus.Enabled;
                    customer.Remarks = customerDTO.Remarks;

                    // Accounts already Alive are skipped and get no history entry. For example,
                    // with three accounts of which one is Alive, two are set Alive and two history
                    // rows are added.
                    var customerAccountDTOs = FindCustomerAccountsByCustomerId(customer.Id, serviceHeader);
                    if(customerAccountDTOs != null && customerAccountDTOs.Any())
                    {
                        foreach (var accountDTO in customerAccountDTOs)
                        {
                            if (accountDTO.Status == (int)ProductStatus.Alive)
                                continue;

                            var account = this._customerAccountRepository.Get(accountDTO.Id, serviceHeader);
                            if (account != null)
                            {
                                account.Status = (int)ProductStatus.Alive;
                                account.Remarks = customerDTO.Remarks;
                                // Each revived account gets a history entry recording the
                                // Activated reason, the caller's remarks and the description of
                                // the default remark type.
                                var customerAccountHistory = CustomerAccountHistoryFactory.CreateCustomerAccountHistory(account.Id,
                                    ((int)CustomerAccountStatusReason.Activated),
                                    customerDTO.Remarks,
                                    CustomerAccountRemarkType.DefaultRemarks.GetDescription(),serviceHeader);
                                this._customerAccountHistoryRepository.Add(customerAccountHistory, serviceHeader);
                            }
                        }
                    }
                }

                // Unlike the collection updates, this method uses a strict greater-than test. A
                // save that writes no rows, such as when no customer matches, returns false.
                return (scope.SaveChanges(serviceHeader) > 0);
            }
        }

        /// <summary>
        /// Copies the DTO's MembershipStatus onto the stored customer as is, with no check of the
        /// value. A null DTO returns false.
        /// </summary>
        public bool UpdateMembeshipStatus(CustomerDTO customerDTO, ServiceHeader serviceHeader)
        {
            var result = false;
            if (customerDTO == null)
                return result;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var customer = this._customerRepository.Get(customerDTO.Id, serviceHeader);
                if (customer != null)
                {
                   customer.MembershipStatus = customerDTO.MembershipStatus;
                }

                // The strict greater-than test means false comes back when no rows are written.
                // That is the case when no customer matches, since nothing is staged then.
                return (scope.SaveChanges(serviceHeader) > 0);
            }
        }

        #endregion Membership

        #region PagedCollection

        /// <summary>
        /// Returns one page of customers that match the default specification, sorted on
        /// SequentialId. Before returning, it passes the page's DTOs to BuildEdmsUrl.
        /// </summary>
        public PageCollectionInfo<CustomerDTO> FindCustomers(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            // The read-only scope is used because nothing here is saved.
            using(var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = CustomerSpecifications.DefaultSpec();
                var sortingFields = new List<string>() { "SequentialId" };
                var result = this._customerRepository.AllMatchingPaged<CustomerDTO>(specification, pageIndex,
                    pageSize, sortingFields, true, serviceHeader);
                _edmsProxyService.BuildEdmsUrl(serviceHeader, result.PageCollection.ExtendedToArray());
                return result;
            }
        }

        /// <summary>
        /// Does the same as FindCustomers, but awaits the paged query. The read-only scope stays
        /// open across the await and is disposed only after the page has been passed to
        /// BuildEdmsUrl.
        /// </summary>
        public async Task<PageCollectionInfo<CustomerDTO>> FindCustomersAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using(var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = CustomerSpecifications.DefaultSpec();
                var sortingFields = new List<string>() { "SequentialId" };
                var result = await this._customerRepository.AllMatchingPagedAsync<CustomerDTO>(specification, pageIndex,
                    pageSize, sortingFields, true, serviceHeader);
                _edmsProxyService.BuildEdmsUrl(serviceHeader, result.PageCollection.ExtendedToArray());
                return result;
            }
        }

        #endregion PagedCollection
    }
}
