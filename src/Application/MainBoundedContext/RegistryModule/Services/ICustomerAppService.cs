/*
 * Declares the contract for the customer registry: creating and updating customers, replacing or
 * editing their related records, and looking customers up by id, numbers, contact details or paged
 * filters. Customers and their related records go in and come out as DTOs. Most members take a
 * ServiceHeader as their last parameter. Paged queries take a pageIndex and pageSize and return a
 * PageCollectionInfo, while unpaged lookups return a List or a single DTO. A few queries return
 * Tasks, sometimes beside a synchronous twin with the same inputs.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.RegistryModule;

using Infrastructure.Crosscutting.Framework.Utils;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    public interface ICustomerAppService
    {
        /// <summary>
        /// Overload that takes the mandatory debit types, products and alternate channels together
        /// with the new customer; the overload below takes only the customer and the navigation
        /// item code.
        /// </summary>
        CustomerDTO AddNewCustomer(CustomerDTO customerDTO,
            List<DebitTypeDTO> mandatoryDebitTypes, ProductCollectionInfo mandatoryProducts,
            List<MembershipClassAlternateChannelDTO> mandatoryAlternateChannels,
            int moduleNavigationItemCode, ServiceHeader serviceHeader);

        CustomerDTO AddNewCustomer(CustomerDTO customerDTO, int moduleNavigationItemCode, ServiceHeader serviceHeader);

        bool UpdateCustomer(CustomerDTO customerDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes the same three mandatory inputs as the first AddNewCustomer overload, keyed by
        /// customer id, but in a different order: products come before debit types here, so
        /// positional callers must not copy that overload's argument order.
        /// </summary>
        bool UpdateMandatoryCustomerParameters(Guid customerId, ProductCollectionInfo mandatoryProducts,
            List<DebitTypeDTO> mandatoryDebitTypes,
            List<MembershipClassAlternateChannelDTO> mandatoryAlternateChannels,
            int moduleNavigationItemCode, ServiceHeader serviceHeader);

        bool UpdatePartnershipMember(PartnershipMemberDTO partnershipMemberDTO, ServiceHeader serviceHeader);

        bool UpdateCorporationMember(CorporationMemberDTO corporationMemberDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Collection-level update that takes the customer id and a whole list; the single-record
        /// update below takes one NextOfKinDTO instead.
        /// </summary>
        bool UpdateNextOfKinCollection(Guid customerId, List<NextOfKinDTO> nextOfKinCollection, ServiceHeader serviceHeader);

        bool UpdateNextOfKin(NextOfKinDTO nextOfKinDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Keyed by partnershipId rather than customer id, as is the corporation counterpart below
        /// with corporationId.
        /// </summary>
        bool UpdatePartnershipMemberCollection(Guid partnershipId, List<PartnershipMemberDTO> partnershipMemberCollection, ServiceHeader serviceHeader);

        bool UpdateCorporationMemberCollection(Guid corporationId, List<CorporationMemberDTO> corporationMemberCollection, ServiceHeader serviceHeader);

        bool UpdateRefereeCollection(Guid customerId, List<RefereeDTO> refereeCollection, ServiceHeader serviceHeader);

        bool UpdateAssociateCollection(Guid customerId, List<CustomerAssociateDTO> associateCollection, ServiceHeader serviceHeader);

        bool UpdateBankAccountCollection(Guid customerId, List<CustomerBankAccountDTO> bankAccountCollection, ServiceHeader serviceHeader);

        bool UpdateCustomerDutyStation(CustomerDTO customerDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes a list of customers, unlike the single-customer duty station update above.
        /// </summary>
        bool ResetCustomerDutyStation(List<CustomerDTO> customerDTOs, ServiceHeader serviceHeader);

        bool UpdateCustomerBranch(CustomerDTO customerDTO, ServiceHeader serviceHeader);

        bool UpdateCreditTypes(Guid customerId, List<CreditTypeDTO> creditTypeDTOs, ServiceHeader serviceHeader);

        bool ActivateMembership(CustomerDTO customerDTO, ServiceHeader serviceHeader);

        bool UpdateMembeshipStatus(CustomerDTO customerDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Synchronous and Task-returning forms take identical paging arguments, so callers can
        /// switch between them without changing inputs.
        /// </summary>
        PageCollectionInfo<CustomerDTO> FindCustomers(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<CustomerDTO>> FindCustomersAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// FindCustomers overloads are told apart by their first parameter: paging only, a string
        /// text filter, or a Guid duty station id further down.
        /// </summary>
        PageCollectionInfo<CustomerDTO> FindCustomers(string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        PageCollectionInfo<CustomerDTO> FindCustomersByFile(int customerType, string fileName, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        PageCollectionInfo<CustomerDTO> FindCustomersByCustomerType(int customerType, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<CustomerDTO>> FindCustomersByEmployerIdAsync(Guid employerId, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        PageCollectionInfo<CustomerDTO> FindCustomersByRecordStatus(int recordStatus, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        PageCollectionInfo<CustomerDTO> FindCustomers(Guid dutyStationId, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// The openRecruitmentPolicy flag comes after the paging arguments, unlike the other
        /// filters, which come before them.
        /// </summary>
        PageCollectionInfo<CustomerDTO> FindRecruiterCustomers(string text, int customerFilter,
            int pageIndex, int pageSize, bool openRecruitmentPolicy, ServiceHeader serviceHeader);

        /// <summary>
        /// Lookup by Guid id; the int overload below looks up by serial number.
        /// </summary>
        CustomerDTO FindCustomer(Guid customerId, ServiceHeader serviceHeader);

        CustomerDTO FindCustomer(int serialNumber, ServiceHeader serviceHeader);

        PartnershipMemberDTO FindPartnershipMember(Guid partnershipMemberId, ServiceHeader serviceHeader);

        CorporationMemberDTO FindCorporationMember(Guid corporationMemberId, ServiceHeader serviceHeader);

        /// <summary>
        /// Returns a List, so callers must handle an empty result or several customers sharing one
        /// email address; the mobile line and identity card lookups below do the same.
        /// </summary>
        List<CustomerDTO> FindCustomersByEmailAddress(string emailAddress, ServiceHeader serviceHeader);

        List<CustomerDTO> FindCustomersByMobileLine(string mobileLine, ServiceHeader serviceHeader);

        /// <summary>
        /// Needs its own name because FindCustomer already has an int overload taking the serial
        /// number, and a second int overload would not compile.
        /// </summary>
        CustomerDTO FindCustomerByMemberNumber(int memberNumber, ServiceHeader serviceHeader);

        /// <summary>
        /// The matchExtact flag selects how the identity card number is matched; the result is
        /// still a List.
        /// </summary>
        List<CustomerDTO> FindCustomersByIdentityCardNumber(string identityCardNumber, bool matchExtact, ServiceHeader serviceHeader);

        List<NextOfKinDTO> FindNextOfKinCollection(Guid customerId, ServiceHeader serviceHeader);

        List<NextOfKinHistoryDTO> FindNextOfKinHistoryCollection(Guid customerId, ServiceHeader serviceHeader);

        List<PartnershipMemberDTO> FindPartnershipMemberCollection(Guid customerId, ServiceHeader serviceHeader);

        List<CorporationMemberDTO> FindCorporationMemberCollection(Guid customerId, ServiceHeader serviceHeader);

        List<RefereeDTO> FindRefereeCollection(Guid customerId, ServiceHeader serviceHeader);

        List<CustomerAssociateDTO> FindAssociateCollection(Guid customerId, ServiceHeader serviceHeader);

        /// <summary>
        /// Unpaged overload returning a List; the overload below takes the same customer id plus
        /// paging and returns a PageCollectionInfo.
        /// </summary>
        List<CustomerBankAccountDTO> FindBankAccountCollection(Guid customerId, ServiceHeader serviceHeader);

        PageCollectionInfo<CustomerBankAccountDTO> FindBankAccountCollection(Guid customerId, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Returns the credit types for one customer, the reverse of the next query, which pages
        /// customer credit type links for one credit type id.
        /// </summary>
        List<CreditTypeDTO> FindCreditTypes(Guid customerId, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<CustomerCreditTypeDTO>> FindCustomerCreditTypesByCreditTypeId(Guid creditTypeId, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        bool CustomerIsAdministrative(Guid customerId, ServiceHeader serviceHeader);

        Task<List<CustomerDTO>> FindCustomersCreatedWithinDateRangeAsync(DateTime startDate, DateTime endDate, ServiceHeader serviceHeader);

        /// <summary>
        /// Batch lookup taking an array of identity card numbers, unlike the single-number lookup
        /// above.
        /// </summary>
        Task<List<CustomerDTO>> FindCustomersByIdentityCardNumbersAsync(string[] identityCardNumbers, ServiceHeader serviceHeader);

        /// <summary>
        /// Add methods return the DTO type they take, while the matching Update methods return only
        /// a bool.
        /// </summary>
        RefereeDTO AddReferee(RefereeDTO refereeDTO, ServiceHeader serviceHeader);

        bool UpdateReferee(RefereeDTO refereeDTO, ServiceHeader serviceHeader);

        RefereeDTO FindReferee(Guid refereeId, ServiceHeader serviceHeader);

        /// <summary>
        /// The FilterInPage queries combine a parent id, a text filter and paging for one kind of
        /// related record.
        /// </summary>
        PageCollectionInfo<RefereeDTO> FindRefereesByCustomerIdAndFilterInPage(Guid customerId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        CustomerAssociateDTO AddAssociate(CustomerAssociateDTO customerAssociateDTO, ServiceHeader serviceHeader);

        bool UpdateAssociate(CustomerAssociateDTO customerAssociateDTO, ServiceHeader serviceHeader);

        CustomerAssociateDTO FindAssociate(Guid AssociateId, ServiceHeader serviceHeader);

        PageCollectionInfo<CustomerAssociateDTO> FindAssociatesByCustomerIdAndFilterInPage(Guid customerId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        CustomerBankAccountDTO AddBankAccount(CustomerBankAccountDTO customerBankAccountDTO, ServiceHeader serviceHeader);

        bool UpdateBankAccount(CustomerBankAccountDTO customerBankAccountDTO, ServiceHeader serviceHeader);

        CustomerBankAccountDTO FindBankAccount(Guid bankAccountId, ServiceHeader serviceHeader);

        PageCollectionInfo<CustomerBankAccountDTO> FindBankAccountsByCustomerIdAndFilterInPage(Guid customerId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        NextOfKinDTO AddNextOfKin(NextOfKinDTO nextOfKinDTO, ServiceHeader serviceHeader);

        NextOfKinDTO FindNextOfKin(Guid nextOfKinId, ServiceHeader serviceHeader);

        PageCollectionInfo<NextOfKinDTO> FindNextOfKinsByCustomerIdAndFilterInPage(Guid customerId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        PartnershipMemberDTO AddPartnershipMember(PartnershipMemberDTO partnershipMemberDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Despite the method name, this query is keyed by partnershipId; the corporation query
        /// below is keyed by corporationId.
        /// </summary>
        PageCollectionInfo<PartnershipMemberDTO> FindPartnershipMembersByCustomerIdAndFilterInPage(Guid partnershipId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        CorporationMemberDTO AddCorporationMember(CorporationMemberDTO CorporationMemberDTO, ServiceHeader serviceHeader);

        PageCollectionInfo<CorporationMemberDTO> FindCorporationMembersByCustomerIdAndFilterInPage(Guid corporationId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
    }
}
