/*
 * Serves read queries and a few writes for the records around a customer: partnership and
 * corporation members, referees, associates, bank accounts, credit types, and customers matched by
 * creation date or identity number. Each query opens a read-only database scope that joins any
 * scope the caller already has open, builds a specification, and runs it through the matching
 * repository. The results are projected to DTOs, and a null repository result becomes null. Writes
 * open a writable scope, build entities through factories, add or merge them, and then call
 * SaveChanges. CustomerIsAdministrative asks three other application services in turn and stops at
 * the first that answers yes.
 */
namespace Application.MainBoundedContext.RegistryModule.Services
{
    using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg;
    using Domain.MainBoundedContext.RegistryModule.Aggregates.CorporationMemberAgg;
    using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
    using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerCreditTypeAgg;
    using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAssociateAgg;
    using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerBankAccountAgg;
    using Domain.MainBoundedContext.RegistryModule.Aggregates.PartnershipMemberAgg;
    using Domain.MainBoundedContext.RegistryModule.Aggregates.PayrollNumberTypeAgg;
    using Domain.MainBoundedContext.RegistryModule.Aggregates.RefereeAgg;
    using Domain.Seedwork;
    using Domain.Seedwork.Specification;
    using Dtos = Application.MainBoundedContext.DTO;
    using Infrastructure.Crosscutting.Framework.Configuration;
    using Infrastructure.Crosscutting.Framework.Utils;
    using Valrezo.EntityFramework.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Application.MainBoundedContext.DTO.Extensions;
    using System.Threading.Tasks;
    using Application.MainBoundedContext.RegistryModule.Extensions;

    public partial class CustomerAppService : ICustomerAppService
    {
        /// <summary>
        /// Returns the members of one partnership as DTOs. It returns null, not an empty list, when
        /// the repository gives back null. No Guid.Empty guard is applied, so an empty id is passed
        /// straight to the specification.
        /// </summary>
        public List<Dtos.RegistryModule.PartnershipMemberDTO> FindPartnershipMemberCollection(Guid partnershipId, ServiceHeader serviceHeader)
        {
            // JoinExisting lets this query share the caller's open scope instead of starting its
            // own. The read-only variant means nothing here is saved.
            using (var scope = this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                ISpecification<PartnershipMember> specification = PartnershipMemberSpecifications.PartnershipMemberWithPartnershipId(partnershipId);
                var partnershipMemberCollection = this._partnershipMemberRepository.AllMatching(specification, serviceHeader);
                if (partnershipMemberCollection != null)
                    return partnershipMemberCollection.ProjectedAsCollection<Dtos.RegistryModule.PartnershipMemberDTO>();
                else
                    return null;
            }
        }

        /// <summary>
        /// Works the same way as FindPartnershipMemberCollection, but selects members by
        /// corporation id and projects them to CorporationMemberDTO.
        /// </summary>
        public List<Application.MainBoundedContext.DTO.RegistryModule.CorporationMemberDTO> FindCorporationMemberCollection(Guid corporationId, ServiceHeader serviceHeader)
        {
            using (var scope = this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                ISpecification<CorporationMember> specification = CorporationMemberSpecifications.CorporationMemberWithCorporationId(corporationId);
                var corporationMemberCollection = this._corporationMemberRepository.AllMatching(specification, serviceHeader);
                if (corporationMemberCollection != null)
                    return corporationMemberCollection.ProjectedAsCollection<Application.MainBoundedContext.DTO.RegistryModule.CorporationMemberDTO>();
                else
                    return null;
            }
        }

        /// <summary>
        /// Lists every referee stored against the customer, unpaged and unfiltered.
        /// FindRefereesByCustomerIdAndFilterInPage is the paged, text-filtered counterpart.
        /// </summary>
        public List<Application.MainBoundedContext.DTO.RegistryModule.RefereeDTO> FindRefereeCollection(Guid customerId, ServiceHeader serviceHeader)
        {
            using (var scope = this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                ISpecification<Referee> specification = RefereeSpecifications.RefereeWithCustomerId(customerId);
                var refereeCollection = this._refereeRepository.AllMatching(specification, serviceHeader);
                if (refereeCollection != null)
                    return refereeCollection.ProjectedAsCollection<Application.MainBoundedContext.DTO.RegistryModule.RefereeDTO>();
                else
                    return null;
            }
        }

        /// <summary>
        /// Lists the associates linked to the customer, unpaged. The repository result is projected
        /// to CustomerAssociateDTO, or null is returned when the repository gives null.
        /// </summary>
        public List<Application.MainBoundedContext.DTO.RegistryModule.CustomerAssociateDTO> FindAssociateCollection(Guid customerId, ServiceHeader serviceHeader)
        {
            using (var scope = this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                ISpecification<CustomerAssociate> specification = CustomerAssociateSpecifications.CustomerAssociateWithCustomerId(customerId);
                var customerAssociateCollection = this._customerAssociateRepository.AllMatching(specification, serviceHeader);
                if (customerAssociateCollection != null)
                    return customerAssociateCollection.ProjectedAsCollection<Application.MainBoundedContext.DTO.RegistryModule.CustomerAssociateDTO>();
                else
                    return null;
            }
        }

        /// <summary>
        /// Unpaged overload. It has no Guid.Empty guard, unlike the paged overload below.
        /// </summary>
        public List<Application.MainBoundedContext.DTO.RegistryModule.CustomerBankAccountDTO> FindBankAccountCollection(Guid customerId, ServiceHeader serviceHeader)
        {
            using (var scope = this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                ISpecification<CustomerBankAccount> specification = CustomerBankAccountSpecifications.CustomerBankAccountWithCustomerId(customerId);
                var customerBankAccountCollection = this._customerBankAccountRepository.AllMatching(specification, serviceHeader);
                if (customerBankAccountCollection != null)
                    return customerBankAccountCollection.ProjectedAsCollection<Application.MainBoundedContext.DTO.RegistryModule.CustomerBankAccountDTO>();
                else
                    return null;
            }
        }

        /// <summary>
        /// Paged overload. An empty customer id returns null before any scope or query is opened.
        /// </summary>
        public PageCollectionInfo<Application.MainBoundedContext.DTO.RegistryModule.CustomerBankAccountDTO> FindBankAccountCollection(Guid customerId, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            if (customerId != Guid.Empty)
            {
                using (var scope = this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
                {
                    ISpecification<CustomerBankAccount> specification = CustomerBankAccountSpecifications.CustomerBankAccountWithCustomerId(customerId);
                    // Pages are ordered by the SequentialId column, so the same page index gives
                    // the same slice while the data is unchanged.
                    var sortOrderColumns = new List<string> { "SequentialId" };
                    var dbResult = this._customerBankAccountRepository.AllMatchingPaged(specification, pageIndex, pageSize, sortOrderColumns, true, serviceHeader);
                    // Only PageCollection and ItemsCount are filled here. The page index and size
                    // are not echoed back, unlike FindRefereesByCustomerIdAndFilterInPage.
                    if (dbResult != null)
                        return new PageCollectionInfo<Application.MainBoundedContext.DTO.RegistryModule.CustomerBankAccountDTO>
                        {
                            PageCollection = dbResult.PageCollection.ProjectedAsCollection<Application.MainBoundedContext.DTO.RegistryModule.CustomerBankAccountDTO>(),
                            ItemsCount = dbResult.ItemsCount
                        };

                    else
                        return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the credit types linked to the customer rather than the link rows. Each
        /// CustomerCreditType row is projected to its DTO, and its CreditType is taken.
        /// </summary>
        public List<Application.MainBoundedContext.DTO.AccountsModule.CreditTypeDTO> FindCreditTypes(Guid customerId, ServiceHeader serviceHeader)
        {
            using (var scope = this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                ISpecification<CustomerCreditType> specification = CustomerCreditTypeSpecifications.CustomerCreditTypeWithCustomerId(customerId);
                var creditTypeCollection = this._customerCreditTypeRepository.AllMatching(specification, serviceHeader);
                if (creditTypeCollection != null)
                    return creditTypeCollection.ProjectedAsCollection<Application.MainBoundedContext.DTO.RegistryModule.CustomerCreditTypeDTO>().Select(p => p.CreditType).ToList();
                else
                    return null;
            }
        }

        /// <summary>
        /// Async and paged, keyed by credit type id instead of customer id. It lists the customer
        /// links for one credit type and has no Guid.Empty guard.
        /// </summary>
        public async Task<PageCollectionInfo<Application.MainBoundedContext.DTO.RegistryModule.CustomerCreditTypeDTO>> FindCustomerCreditTypesByCreditTypeId(Guid creditTypeId, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var scope = this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                ISpecification<CustomerCreditType> specification = CustomerCreditTypeSpecifications.CustomerCreditTypeWithCreditTypeId(creditTypeId);
                var sortOrderColumns = new List<string> { "SequentialId" };
                // The await runs inside the using block, so the scope stays open until the paged
                // query completes.
                var dbResult = await this._customerCreditTypeRepository.AllMatchingPagedAsync(specification, pageIndex, pageSize, sortOrderColumns, true, serviceHeader);
                if (dbResult != null)
                    return new PageCollectionInfo<Application.MainBoundedContext.DTO.RegistryModule.CustomerCreditTypeDTO>
                    {
                        PageCollection = dbResult.PageCollection.ProjectedAsCollection<Application.MainBoundedContext.DTO.RegistryModule.CustomerCreditTypeDTO>(),
                        ItemsCount = dbResult.ItemsCount
                    };
                else
                    return null;
            }
        }

        /// <summary>
        /// Short-circuits across three services. The director service is asked only when the
        /// employee check is false, and the delegate service only when both earlier checks are
        /// false. For example, employee=false and director=true skips the delegate call and returns
        /// true.
        /// </summary>
        public bool CustomerIsAdministrative(Guid customerId, ServiceHeader serviceHeader)
        {
            // Both flags start false so that a check which is skipped counts as false in the final
            // OR.
            var isManager = false;
            var isSecretaryManager = false;
            var isEmployeeAdministrative = this._employeeAppService.CustomerIsAdministrativeEmployee(customerId, serviceHeader);
            if (!isEmployeeAdministrative)
            {
                isManager = this._directorAppService.CustomerIsAdministrativeDirector(customerId, serviceHeader);
                if (!isManager)
                {
                    isSecretaryManager = this._delegateAppService.CustomerIsAdministrativeDelegate(customerId, serviceHeader);
                }
            }
            return isEmployeeAdministrative || isManager || isSecretaryManager;
        }

        /// <summary>
        /// Loads every customer whose dates fall in the range the specification defines. The result
        /// is unpaged, so a wide range returns all matches at once.
        /// </summary>
        public async Task<List<Application.MainBoundedContext.DTO.RegistryModule.CustomerDTO>> FindCustomersCreatedWithinDateRangeAsync(DateTime startDate, DateTime endDate, ServiceHeader serviceHeader)
        {
            using (var scope = this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                ISpecification<Customer> specification = CustomerSpecifications.CustomerWithDateRange(startDate, endDate);
                var customerCollection = await this._customerRepository.AllMatchingAsync(specification, serviceHeader);
                if (customerCollection != null)
                    return customerCollection.ProjectedAsCollection<Application.MainBoundedContext.DTO.RegistryModule.CustomerDTO>();
                return null;
            }
        }

        /// <summary>
        /// Passes the whole array to one specification, so a single query matches any of the given
        /// numbers. How null or empty arrays behave is up to CustomerSpecifications.
        /// </summary>
        public async Task<List<Application.MainBoundedContext.DTO.RegistryModule.CustomerDTO>> FindCustomersByIdentityCardNumbersAsync(string[] identityCardNumbers, ServiceHeader serviceHeader)
        {
            using (var scope = this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                ISpecification<Customer> specification = CustomerSpecifications.CustomersWithIdentificationNumbers(identityCardNumbers);
                var customerCollection = await this._customerRepository.AllMatchingAsync(specification, serviceHeader);
                if (customerCollection != null)
                    return customerCollection.ProjectedAsCollection<Application.MainBoundedContext.DTO.RegistryModule.CustomerDTO>();
                return null;
            }
        }

        /// <summary>
        /// Returns a DTO only when exactly one payroll number type is marked default. Zero matches
        /// or several matches both return null.
        /// </summary>
        private Application.MainBoundedContext.DTO.RegistryModule.PayrollNumberTypeDTO FindDefaultPayrollNumberType(ServiceHeader serviceHeader)
        {
            using (var scope = this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                ISpecification<PayrollNumberType> specification = PayrollNumberTypeSpecifications.DefaultPayrollNumberType();
                var payrollNumberTypeCollection = this._payrollNumberTypeRepository.AllMatching(specification, serviceHeader);
                if (payrollNumberTypeCollection != null && payrollNumberTypeCollection.Any() && payrollNumberTypeCollection.Count() == 1)
                {
                    // SingleOrDefault cannot throw here, because the count has just been checked
                    // to be 1.
                    var payrollNumberType = payrollNumberTypeCollection.SingleOrDefault();
                    if (payrollNumberType != null)
                    {
                        return payrollNumberType.ProjectedAs<Dtos.RegistryModule.PayrollNumberTypeDTO>();
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Projects straight to CustomerAccountSummaryDTO inside the repository call, with no
        /// separate projection step. Whatever the repository returns is passed through, including
        /// null.
        /// </summary>
        private List<Application.MainBoundedContext.DTO.AccountsModule.CustomerAccountSummaryDTO> FindCustomerAccountsByCustomerId(Guid customerId, ServiceHeader serviceHeader)
        {
            // An empty customer id yields null without opening a scope.
            if (customerId != Guid.Empty)
            {
                using (var scope = this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
                {
                    ISpecification<CustomerAccount> specification = CustomerAccountSpecifications.CustomerAccountWithCustomerId(customerId);
                    var customerAccountCollection = this._customerAccountRepository.AllMatching<Application.MainBoundedContext.DTO.AccountsModule.CustomerAccountSummaryDTO>(specification, serviceHeader);
                    return customerAccountCollection;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Fills in any blank reference fields on the DTO, then copies all three onto the stored
        /// customer and saves.
        /// </summary>
        private bool UpdateCustomerReferenceFields(Application.MainBoundedContext.DTO.RegistryModule.CustomerDTO customerDTO, ServiceHeader serviceHeader)
        {
            var result = false;
            // A null DTO returns false without touching the database.
            if (customerDTO != null)
            {
                // The generators run on the caller's DTO, so the caller sees the generated values
                // even if saving fails or writes nothing. Each reference is generated only when it
                // is null, empty or whitespace, so existing values are kept.
                if (String.IsNullOrWhiteSpace(customerDTO.Reference1))
                {
                    customerDTO.GenerateCustomerReference1(this._serviceBrokerConfigOptions, serviceHeader);
                }
                if (String.IsNullOrWhiteSpace(customerDTO.Reference2))
                {
                    customerDTO.GenerateCustomerReference2(this._serviceBrokerConfigOptions, serviceHeader);
                }
                if (String.IsNullOrWhiteSpace(customerDTO.Reference3))
                {
                    customerDTO.GenerateCustomerReference3(this._serviceBrokerConfigOptions, serviceHeader);
                }
                // A writable scope is used because the stored customer is changed and saved.
                using (var scope = this._dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                {
                    var customer = this._customerRepository.Get(customerDTO.Id, serviceHeader);
                    // If no customer has this id, nothing is assigned, and SaveChanges normally
                    // reports 0 rows, giving false.
                    if (customer != null)
                    {
                        customer.Reference1 = customerDTO.Reference1;
                        customer.Reference2 = customerDTO.Reference2;
                        customer.Reference3 = customerDTO.Reference3;
                    }
                    // True only when at least one row was written. Exceptions from SaveChanges
                    // propagate to the caller.
                    result = scope.SaveChanges(serviceHeader) > 0;
                }
            }
            return result;
        }

        /// <summary>
        /// Creates a referee from CustomerId, WitnessId and Remarks only; any other DTO fields are
        /// ignored. A null DTO returns null.
        /// </summary>
        public Dtos.RegistryModule.RefereeDTO AddReferee(Dtos.RegistryModule.RefereeDTO refereeDTO, ServiceHeader serviceHeader)
        {
            if (refereeDTO != null)
            {
                using (var scope = this._dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                {
                    var referee = RefereeFactory.CreateReferee(refereeDTO.CustomerId, refereeDTO.WitnessId, refereeDTO.Remarks);
                    this._refereeRepository.Add(referee, serviceHeader);
                    // The row count from SaveChanges is not checked. Failure shows up only as an
                    // exception.
                    scope.SaveChanges(serviceHeader);
                    // The DTO is projected from the new entity after saving, so it reflects that
                    // entity rather than the input DTO.
                    return referee.ProjectedAs<Dtos.RegistryModule.RefereeDTO>();
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Replaces a stored referee's values with those in the DTO. It returns false when the DTO
        /// is null, when its Id or CustomerId is Guid.Empty, or when no referee has that Id.
        /// WitnessId is not checked.
        /// </summary>
        public Boolean UpdateReferee(Dtos.RegistryModule.RefereeDTO refereeDTO, ServiceHeader serviceHeader)
        {
            var result = false;
            if (refereeDTO == null || refereeDTO.Id == Guid.Empty || refereeDTO.CustomerId == Guid.Empty)
            {
                return result;
            }
            using (var scope = this._dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                var dbReferee = this._refereeRepository.Get(refereeDTO.Id, serviceHeader);
                if (dbReferee != null)
                {
                    // A new entity is built from the DTO only to carry the new values. Merge
                    // copies them onto the loaded dbReferee, which keeps its identity.
                    var referee = RefereeFactory.CreateReferee(refereeDTO.CustomerId, refereeDTO.WitnessId, refereeDTO.Remarks);
                    this._refereeRepository.Merge(dbReferee, referee, serviceHeader);
                    // The test is >= 0, so a save that writes no rows still counts as success. For
                    // example, saving unchanged values returns true.
                    result = scope.SaveChanges(serviceHeader) >= 0;
                }
            }
            return result;
        }

        /// <summary>
        /// An empty id returns null without opening a scope. An unknown id also returns null.
        /// </summary>
        public Dtos.RegistryModule.RefereeDTO FindReferee(Guid refereeId, ServiceHeader serviceHeader)
        {
            if (refereeId != Guid.Empty)
            {
                using (var scope = this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
                {
                    var dbReferee = this._refereeRepository.Get(refereeId, serviceHeader);
                    if (dbReferee != null)
                    {
                        return dbReferee.ProjectedAs<Dtos.RegistryModule.RefereeDTO>();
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
        /// Pages the referees of one customer, filtered by text through
        /// RefereeWithTextAndCustomerId and sorted by SequentialId. What the text is matched
        /// against is decided by that specification.
        /// </summary>
        public PageCollectionInfo<Application.MainBoundedContext.DTO.RegistryModule.RefereeDTO> FindRefereesByCustomerIdAndFilterInPage(Guid customerId, string text, Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader)
        {
            using (var scope = this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                ISpecification<Referee> specification = RefereeSpecifications.RefereeWithTextAndCustomerId(customerId, text);
                var sortOrderColumns = new List<String> { "SequentialId" };
                var dbResult = this._refereeRepository.AllMatchingPaged(specification, pageIndex, pageSize, sortOrderColumns, true, serviceHeader);
                // Unlike the bank account pager, this result also carries the requested PageIndex
                // and PageSize. Callers can read the page position from the result itself.
                if (dbResult != null)
                    return new PageCollectionInfo<Application.MainBoundedContext.DTO.RegistryModule.RefereeDTO>
                    {
                        PageCollection = dbResult.PageCollection.ProjectedAsCollection<Application.MainBoundedContext.DTO.RegistryModule.RefereeDTO>(),
                        ItemsCount = dbResult.ItemsCount,
                        PageIndex = pageIndex,
                        PageSize = pageSize
                    };
                else
                    return null;
            }
        }

        /// <summary>
        /// Creates an associate link from CustomerId, AssociateId, Relationship and Remarks and
        /// saves it. A null DTO returns null, and the SaveChanges count is not checked.
        /// </summary>
        public Dtos.RegistryModule.CustomerAssociateDTO AddAssociate(Dtos.RegistryModule.CustomerAssociateDTO customerAssociateDTO, ServiceHeader serviceHeader)
        {
            if (customerAssociateDTO != null)
            {
                using (var scope = this._dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                {
                    var customerAssociate = CustomerAssociateFactory.CreateCustomerAssociate(customerAssociateDTO.CustomerId, customerAssociateDTO.AssociateId, customerAssociateDTO.Relationship, customerAssociateDTO.Remarks);
                    this._customerAssociateRepository.Add(customerAssociate, serviceHeader);
                    scope.SaveChanges(serviceHeader);
                    // Returns the projection of the newly added entity rather than the input DTO.
                    return customerAssociate.ProjectedAs<Dtos.RegistryModule.CustomerAssociateDTO>();
                }
            }
            else
            {
                return null;
            }
        }
    }
}
