/*
 * Converts customer account signatory DTOs into CustomerAccountSignatory entities and back, and
 * persists them through the injected repository inside database context scopes taken from the
 * scope factory. Writes open a scope with Create, stage Add, Merge or Remove calls on the
 * repository, and then call SaveChanges once on that scope. Reads open a CreateReadOnly scope and
 * turn entities into DTOs with ProjectedAs or ProjectedAsCollection. Each write path rebuilds the
 * DTO's flat address fields into an Address value object and builds the entity through
 * CustomerAccountSignatoryFactory. Null DTOs and empty Guids are answered with null or false
 * rather than exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountSignatoryAgg;
using Domain.MainBoundedContext.ValueObjects;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.Extensions;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using Domain.Seedwork;
using Domain.Seedwork.Specification;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    /// <summary>
    /// Keeps no state beyond the two injected dependencies. Each public method opens its own scope
    /// in a using block and disposes it before returning.
    /// </summary>
    public class CustomerAccountSignatoryAppService : ICustomerAccountSignatoryAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<CustomerAccountSignatory> _customerAccountSignatoryRepository;

        /// <summary>
        /// Null dependencies are rejected here with ArgumentNullException, which is why no method
        /// below checks either field for null.
        /// </summary>
        public CustomerAccountSignatoryAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<CustomerAccountSignatory> customerAccountSignatoryRepository)
        {
            if (dbContextScopeFactory == null) throw new ArgumentNullException("dbContextScopeFactory");
            if (customerAccountSignatoryRepository == null) throw new ArgumentNullException("customerAccountSignatoryRepository");
            _dbContextScopeFactory = dbContextScopeFactory;
            _customerAccountSignatoryRepository = customerAccountSignatoryRepository;
        }

        public CustomerAccountSignatoryDTO AddNewCustomerAccountSignatory(CustomerAccountSignatoryDTO customerAccountSignatoryDTO, ServiceHeader serviceHeader)
        {
            CustomerAccountSignatoryDTO customerAccountSignatoryResultDTO = null;

            // A null DTO returns null at once, without opening a scope.
            if (customerAccountSignatoryDTO != null)
            {
                using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                {
                    // The DTO carries the address as flat Address* properties, and they are passed
                    // to the Address constructor by position. Any change to that constructor's
                    // parameter order must be matched in all three places this call appears.
                    Address address = new Address(customerAccountSignatoryDTO.AddressAddressLine1, customerAccountSignatoryDTO.AddressAddressLine2,
                                                  customerAccountSignatoryDTO.AddressStreet, customerAccountSignatoryDTO.AddressPostalCode, customerAccountSignatoryDTO.AddressCity,
                                                  customerAccountSignatoryDTO.AddressEmail, customerAccountSignatoryDTO.AddressLandLine, customerAccountSignatoryDTO.AddressMobileLine,
                                                  customerAccountSignatoryDTO.AddressInternet);

                    CustomerAccountSignatory customerAccountSignatory = CustomerAccountSignatoryFactory.CreateCustomerAccountSignatory(customerAccountSignatoryDTO.CustomerAccountId, customerAccountSignatoryDTO.Salutation, customerAccountSignatoryDTO.FirstName, customerAccountSignatoryDTO.LastName, customerAccountSignatoryDTO.IdentityCardType, customerAccountSignatoryDTO.IdentityCardNumber, customerAccountSignatoryDTO.Gender, customerAccountSignatoryDTO.Relationship, address, customerAccountSignatoryDTO.Remarks);
                    // A new signatory always gets four freshly generated sequential Guids as its
                    // image ids, and no image id is read from the DTO. The four ids are set before
                    // Add, so they are part of the saved entity.
                    customerAccountSignatory.PassportImageId = IdentityGenerator.NewSequentialGuid();
                    customerAccountSignatory.SignatureImageId = IdentityGenerator.NewSequentialGuid();
                    customerAccountSignatory.IdentityCardBackSideImageId = IdentityGenerator.NewSequentialGuid();
                    customerAccountSignatory.IdentityCardFrontSideImageId = IdentityGenerator.NewSequentialGuid();
                    _customerAccountSignatoryRepository.Add(customerAccountSignatory, serviceHeader);
                    dbContextScope.SaveChanges(serviceHeader);

                    // The projection runs only after SaveChanges on the same scope has returned,
                    // so the DTO is built from the entity as it stands after the save.
                    customerAccountSignatoryResultDTO = customerAccountSignatory.ProjectedAs<CustomerAccountSignatoryDTO>();
                }
            }
            else
                return null;
            return customerAccountSignatoryResultDTO;
        }

        /// <summary>
        /// Batch form of the single add. Each DTO becomes an entity staged with Add, and one
        /// SaveChanges at the end writes them all; for three DTOs that is three Add calls and one
        /// save. A null or empty list returns false without opening a scope. Otherwise the result
        /// is true only when SaveChanges reports more than zero, and no DTOs are returned.
        /// </summary>
        public bool AddNewCustomerAccountSignatories(List<CustomerAccountSignatoryDTO> customerAccountSignatoryDTOs, ServiceHeader serviceHeader)
        {
            bool operationResult = false;
            if (customerAccountSignatoryDTOs != null && customerAccountSignatoryDTOs.Any())
            {
                using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                {
                    foreach (CustomerAccountSignatoryDTO customerAccountSignatoryDTO in customerAccountSignatoryDTOs)
                    {
                        Address address = new Address(customerAccountSignatoryDTO.AddressAddressLine1, customerAccountSignatoryDTO.AddressAddressLine2,
                                      customerAccountSignatoryDTO.AddressStreet, customerAccountSignatoryDTO.AddressPostalCode, customerAccountSignatoryDTO.AddressCity,
                                      customerAccountSignatoryDTO.AddressEmail, customerAccountSignatoryDTO.AddressLandLine, customerAccountSignatoryDTO.AddressMobileLine,
                                      customerAccountSignatoryDTO.AddressInternet);

                        CustomerAccountSignatory customerAccountSignatory = CustomerAccountSignatoryFactory.CreateCustomerAccountSignatory(customerAccountSignatoryDTO.CustomerAccountId, customerAccountSignatoryDTO.Salutation, customerAccountSignatoryDTO.FirstName, customerAccountSignatoryDTO.LastName, customerAccountSignatoryDTO.IdentityCardType, customerAccountSignatoryDTO.IdentityCardNumber, customerAccountSignatoryDTO.Gender, customerAccountSignatoryDTO.Relationship, address, customerAccountSignatoryDTO.Remarks);
                        customerAccountSignatory.PassportImageId = IdentityGenerator.NewSequentialGuid();
                        customerAccountSignatory.SignatureImageId = IdentityGenerator.NewSequentialGuid();
                        customerAccountSignatory.IdentityCardBackSideImageId = IdentityGenerator.NewSequentialGuid();
                        customerAccountSignatory.IdentityCardFrontSideImageId = IdentityGenerator.NewSequentialGuid();
                        _customerAccountSignatoryRepository.Add(customerAccountSignatory, serviceHeader);
                    }
                    operationResult = dbContextScope.SaveChanges(serviceHeader) > 0;
                }
            }
            return operationResult;
        }

        /// <summary>
        /// Loads the stored signatory by Id, builds a replacement entity from the DTO through the
        /// same factory the add path uses, and hands both to Merge. A null DTO or an empty Id
        /// returns false before any scope is opened.
        /// </summary>
        public bool UpdateCustomerAccountSignatory(CustomerAccountSignatoryDTO customerAccountSignatoryDTO, ServiceHeader serviceHeader)
        {
            if (customerAccountSignatoryDTO == null || customerAccountSignatoryDTO.Id == Guid.Empty)
                return false;

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                var customerAccountSignatoryToEdit = _customerAccountSignatoryRepository.Get(customerAccountSignatoryDTO.Id, serviceHeader);

                if (customerAccountSignatoryToEdit != null)
                {
                    Address address = new Address(customerAccountSignatoryDTO.AddressAddressLine1, customerAccountSignatoryDTO.AddressAddressLine2,
                                  customerAccountSignatoryDTO.AddressStreet, customerAccountSignatoryDTO.AddressPostalCode, customerAccountSignatoryDTO.AddressCity,
                                  customerAccountSignatoryDTO.AddressEmail, customerAccountSignatoryDTO.AddressLandLine, customerAccountSignatoryDTO.AddressMobileLine,
                                  customerAccountSignatoryDTO.AddressInternet);

                    CustomerAccountSignatory customerAccountSignatory = CustomerAccountSignatoryFactory.CreateCustomerAccountSignatory(customerAccountSignatoryDTO.CustomerAccountId, customerAccountSignatoryDTO.Salutation, customerAccountSignatoryDTO.FirstName, customerAccountSignatoryDTO.LastName, customerAccountSignatoryDTO.IdentityCardType, customerAccountSignatoryDTO.IdentityCardNumber, customerAccountSignatoryDTO.Gender, customerAccountSignatoryDTO.Relationship, address, customerAccountSignatoryDTO.Remarks);
                    // Image ids are carried over from the stored row so the existing images stay
                    // linked. Only an id that is null on the stored row is replaced with a new
                    // sequential Guid. For example, a stored row with a passport id but no
                    // signature id keeps its passport id and is given a new signature id.
                    customerAccountSignatory.PassportImageId = customerAccountSignatoryToEdit.PassportImageId ?? IdentityGenerator.NewSequentialGuid();
                    customerAccountSignatory.SignatureImageId = customerAccountSignatoryToEdit.SignatureImageId ?? IdentityGenerator.NewSequentialGuid();
                    customerAccountSignatory.IdentityCardBackSideImageId = customerAccountSignatoryToEdit.IdentityCardBackSideImageId ?? IdentityGenerator.NewSequentialGuid();
                    customerAccountSignatory.IdentityCardFrontSideImageId = customerAccountSignatoryToEdit.IdentityCardFrontSideImageId ?? IdentityGenerator.NewSequentialGuid();
                    _customerAccountSignatoryRepository.Merge(customerAccountSignatoryToEdit, customerAccountSignatory, serviceHeader);
                }
                // This line is reached whether or not a stored signatory was found. When nothing
                // was staged, the result depends only on SaveChanges returning a non-negative
                // count.
                return dbContextScope.SaveChanges(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Deletes the stored signatories whose Ids appear in the list. A null list returns false.
        /// Entries with an empty Id, and Ids with no stored row, are skipped without error, and all
        /// removals are written by the single SaveChanges at the end.
        /// </summary>
        public bool RemoveCustomerAccountSignatories(List<CustomerAccountSignatoryDTO> customerAccountSignatoryDTOs, ServiceHeader serviceHeader)
        {
            if (customerAccountSignatoryDTOs == null)
                return false;

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                foreach (var customerAccountSignatoryDTO in customerAccountSignatoryDTOs)
                {
                    var customerAccountSignatoryDTOId = customerAccountSignatoryDTO.Id;
                    if (customerAccountSignatoryDTOId != Guid.Empty)
                    {
                        var customerAccountSignatoryToDelete = _customerAccountSignatoryRepository.Get(customerAccountSignatoryDTOId, serviceHeader);

                        if (customerAccountSignatoryToDelete != null)
                        {
                            _customerAccountSignatoryRepository.Remove(customerAccountSignatoryToDelete, serviceHeader);
                        }
                    }
                }
                return dbContextScope.SaveChanges(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Read-only lookup by key. An empty Guid returns null without touching the repository, and
        /// an unknown Id also yields null, so callers cannot tell the two cases apart from the
        /// result.
        /// </summary>
        public CustomerAccountSignatoryDTO FindCustomerAccountSignatory(Guid customerAccountSignatoryId, ServiceHeader serviceHeader)
        {
            if (customerAccountSignatoryId == Guid.Empty) return null;
            using (var dbContextScope = _dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var customerAccountSignatory = _customerAccountSignatoryRepository.Get(customerAccountSignatoryId, serviceHeader);
                if (customerAccountSignatory != null)
                {
                    return customerAccountSignatory.ProjectedAs<CustomerAccountSignatoryDTO>();
                }
                return null;
            }
        }

        /// <summary>
        /// Returns null, not an empty list, both for an empty customer account id and when the
        /// account has no matching signatories. Callers must handle null before iterating.
        /// </summary>
        public List<CustomerAccountSignatoryDTO> FindCustomerAccountSignatories(Guid customerAccountId, ServiceHeader serviceHeader)
        {
            if (customerAccountId == Guid.Empty) return null;

            using (var dbContextScope = _dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var spec = CustomerAccountSignatorySpecifications.CustomerAccountSignatoryWithCustomerAccountId(customerAccountId);

                var defaultOrderingFields = new List<string> { "SequentialId" };

                var customerAccountSignatories = _customerAccountSignatoryRepository.AllMatching(spec, serviceHeader);

                if (customerAccountSignatories != null && customerAccountSignatories.Any())
                {
                    return customerAccountSignatories.ProjectedAsCollection<CustomerAccountSignatoryDTO>();
                }
                return null;
            }
        }

        /// <summary>
        /// Paged form of the lookup. The repository receives the account specification, the page
        /// index and size, SequentialId as the ordering field and the flag true. The returned page
        /// is projected to DTOs and wrapped together with the ItemsCount the repository reported.
        /// </summary>
        public PageCollectionInfo<CustomerAccountSignatoryDTO> FindCustomerAccountSignatories(Guid customerAccountId, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            if (customerAccountId == Guid.Empty) return null;

            using (var dbContextScope = _dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var spec = CustomerAccountSignatorySpecifications.CustomerAccountSignatoryWithCustomerAccountId(customerAccountId);

                var defaultOrderingFields = new List<string> { "SequentialId" };

                var customerAccountSignatoriesPaged = _customerAccountSignatoryRepository.AllMatchingPaged(spec, pageIndex, pageSize, defaultOrderingFields, true, serviceHeader);

                // An empty page is still returned as a PageCollectionInfo. Null comes back only
                // for an empty account id or a null repository result.
                if (customerAccountSignatoriesPaged != null)
                {
                    List<CustomerAccountSignatoryDTO> customerAccountSignatoryDTOs = customerAccountSignatoriesPaged.PageCollection.ProjectedAsCollection<CustomerAccountSignatoryDTO>();

                    int itemsCount = customerAccountSignatoriesPaged.ItemsCount;

                    return new PageCollectionInfo<CustomerAccountSignatoryDTO>() { PageCollection = customerAccountSignatoryDTOs, ItemsCount = itemsCount };
                }
                return null;
            }
        }
    }
}
