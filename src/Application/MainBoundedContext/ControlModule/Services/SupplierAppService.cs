/*
 * Application service for suppliers that creates and updates supplier aggregates from DTOs, reads
 * them singly, in full or by page, and replaces a supplier's supply category links. Each method
 * opens its own DbContext scope from the factory, writable for changes and read-only for queries,
 * and the repositories work inside that scope. Changes are written only when
 * scope.SaveChangesAsync runs. Every read path projects entities to SupplierDTOs and then passes
 * them to FetchSupplierBalances, which fills AvailableBalance through the SQL command service.
 * Reads that find nothing return null, not an empty collection.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.ControlModule;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Domain.MainBoundedContext.ControlModule.Aggregates.SupplierSupplyCategoryAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.SupplierAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Application.Seedwork;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.Services;

namespace Application.MainBoundedContext.ControlModule.Services
{
    #region SupplierAppService
    public class SupplierAppService : ISupplierAppService
    {
        /// <summary>
        /// Every public method creates and disposes its own scope from this factory, so no unit of
        /// work is shared between calls.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<Supplier> _supplierRepository;
        private readonly IRepository<SupplierSupplyCategory> _supplierSupplyCategoryRepository;
        private readonly ISqlCommandAppService _sqlCommandAppService;

        /// <summary>
        /// Each null dependency is rejected here with ArgumentNullException naming the parameter,
        /// which is why the other methods use the fields without null checks.
        /// </summary>
        public SupplierAppService(
            IDbContextScopeFactory dbContextScopeFactory,
            IRepository<Supplier> supplierRepository,
            IRepository<SupplierSupplyCategory> supplierSupplyCategoryRepository,
            ISqlCommandAppService sqlCommandAppService)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (supplierRepository == null)
                throw new ArgumentNullException("supplierRepository");
            if (supplierSupplyCategoryRepository == null)
                throw new ArgumentNullException("supplierSupplyCategoryRepository");
            if (sqlCommandAppService == null)
                throw new ArgumentNullException("sqlCommandAppService");

            this._dbContextScopeFactory = dbContextScopeFactory;
            this._supplierRepository = supplierRepository;
            this._supplierSupplyCategoryRepository = supplierSupplyCategoryRepository;
            this._sqlCommandAppService = sqlCommandAppService;
        }

        /// <summary>
        /// Validation runs on a projected binding model before any database work. If it has errors,
        /// their messages are joined with newlines into one InvalidOperationException and nothing
        /// is saved.
        /// </summary>
        public async Task<SupplierDTO> AddNewSupplierAsync(SupplierDTO supplierDTO, ServiceHeader serviceHeader)
        {
            var supplierBindingModel = supplierDTO.ProjectedAs<SupplierBindingModel>();
            supplierBindingModel.ValidateAll();
            if (supplierBindingModel.HasErrors)
            {
                throw new InvalidOperationException(string.Join(Environment.NewLine, supplierBindingModel.ErrorMessages));
            }

            using (var scope = this._dbContextScopeFactory.Create())
            {
                // The address is built from the DTO's flattened Address fields, and the last two
                // constructor arguments are passed as null.
                var address = new Address(supplierDTO.AddressAddressLine1, supplierDTO.AddressAddressLine2, supplierDTO.AddressStreet, supplierDTO.AddressPostalCode, supplierDTO.AddressCity, supplierDTO.AddressEmail, supplierDTO.AddressLandLine, supplierDTO.AddressMobileLine, supplierDTO.AddressInternet, null, null);
                var newSupplier = SupplierFactory.CreateSupplier(supplierDTO.SupplierTypeId, supplierDTO.Description, address, supplierDTO.CreditPeriod, supplierDTO.Remarks);
                // Lock state is set explicitly in both branches, so the DTO's IsLocked value alone
                // decides it and no factory default is kept.
                if (supplierDTO.IsLocked)
                {
                    newSupplier.Lock();
                }
                else
                {
                    newSupplier.UnLock();
                }
                this._supplierRepository.Add(newSupplier, serviceHeader);
                // The new supplier is returned as a DTO only if the save reports more than zero
                // written entries; otherwise the caller gets null.
                return await scope.SaveChangesAsync(serviceHeader) > 0
                    ? newSupplier.ProjectedAs<SupplierDTO>()
                    : null;
            }
        }

        /// <summary>
        /// A fresh supplier is built from the DTO and handed to Merge together with the loaded one.
        /// If no supplier has the given id, the merge is skipped, and the result depends only on
        /// whether the save reports more than zero entries.
        /// </summary>
        public async Task<bool> UpdateSupplierAsync(SupplierDTO supplierDTO, ServiceHeader serviceHeader)
        {
            using (var scope = this._dbContextScopeFactory.Create())
            {
                var supplier = await this._supplierRepository.GetAsync(supplierDTO.Id, serviceHeader);
                if (supplier != null)
                {
                    var address = new Address(supplierDTO.AddressAddressLine1, supplierDTO.AddressAddressLine2, supplierDTO.AddressStreet, supplierDTO.AddressPostalCode, supplierDTO.AddressCity, supplierDTO.AddressEmail, supplierDTO.AddressLandLine, supplierDTO.AddressMobileLine, supplierDTO.AddressInternet, null, null);
                    var changedSupplier = SupplierFactory.CreateSupplier(supplierDTO.SupplierTypeId, supplierDTO.Description, address, supplierDTO.CreditPeriod, supplierDTO.Remarks);
                    if (supplierDTO.IsLocked)
                    {
                        changedSupplier.Lock();
                    }
                    else
                    {
                        changedSupplier.UnLock();
                    }
                    this._supplierRepository.Merge(supplier, changedSupplier, serviceHeader);
                }
                return await scope.SaveChangesAsync(serviceHeader) > 0;
            }
        }

        /// <summary>
        /// Loads every supplier without paging, so this is also one balance query per supplier. No
        /// suppliers gives null rather than an empty list.
        /// </summary>
        public async Task<List<SupplierDTO>> FindSuppliersAsync(ServiceHeader serviceHeader)
        {
            using (var scope = this._dbContextScopeFactory.CreateReadOnly())
            {
                var suppliers = await this._supplierRepository.GetAllAsync(serviceHeader);
                if (suppliers != null && suppliers.Any())
                {
                    var supplierDTOs = suppliers.ProjectedAsCollection<SupplierDTO>();

                    this.FetchSupplierBalances(supplierDTOs, serviceHeader);

                    return supplierDTOs;
                }
                return null;
            }
        }

        /// <summary>
        /// Pages are ordered by SequentialId. Balances are fetched only for suppliers on the
        /// returned page, while ItemsCount carries the repository's total count across all pages.
        /// </summary>
        public async Task<PageCollectionInfo<SupplierDTO>> FindSuppliersAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var scope = this._dbContextScopeFactory.CreateReadOnly())
            {
                var spec = SupplierSpecifications.DefaultSpec();
                var sortOrder = new List<string>() { "SequentialId" };
                var pagedSuppliers = await this._supplierRepository.AllMatchingPagedAsync(spec, pageIndex, pageSize, sortOrder, true, serviceHeader);
                if (pagedSuppliers != null)
                {
                    var supplierDTOs = pagedSuppliers.PageCollection.ProjectedAsCollection<SupplierDTO>();

                    this.FetchSupplierBalances(supplierDTOs, serviceHeader);

                    var totalItemsCount = pagedSuppliers.ItemsCount;

                    var infoCollection = new PageCollectionInfo<SupplierDTO>()
                    {
                        PageCollection = supplierDTOs,
                        ItemsCount = totalItemsCount
                    };
                    return infoCollection;
                }
                return null;
            }
        }

        public async Task<PageCollectionInfo<SupplierDTO>> FindSuppliersAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var scope = this._dbContextScopeFactory.CreateReadOnly())
            {
                // Null or whitespace text falls back to the default specification, so this then
                // behaves like the overload without text.
                var spec = string.IsNullOrWhiteSpace(text)
                     ? SupplierSpecifications.DefaultSpec()
                     : SupplierSpecifications.SupplierFullText(text);
                var sortOrder = new List<string>() { "SequentialId" };
                var pagedSuppliers = await this._supplierRepository.AllMatchingPagedAsync(spec, pageIndex, pageSize, sortOrder, true, serviceHeader);
                if (pagedSuppliers != null)
                {
                    var supplierDTOs = pagedSuppliers.PageCollection.ProjectedAsCollection<SupplierDTO>();

                    this.FetchSupplierBalances(supplierDTOs, serviceHeader);

                    var totalItemsCount = pagedSuppliers.ItemsCount;

                    var infoCollection = new PageCollectionInfo<SupplierDTO>()
                    {
                        PageCollection = supplierDTOs,
                        ItemsCount = totalItemsCount
                    };
                    return infoCollection;
                }
                return null;
            }
        }

        /// <summary>
        /// Synchronous counterpart of FindSupplierAsync. The single DTO is wrapped in a one-element
        /// list so the shared balance helper can fill it.
        /// </summary>
        public SupplierDTO FindSupplier(Guid supplierId, ServiceHeader serviceHeader)
        {
            using (var scope = this._dbContextScopeFactory.CreateReadOnly())
            {
                var supplier = this._supplierRepository.Get(supplierId, serviceHeader);
                if (supplier != null)
                {
                    var supplierDTO = supplier.ProjectedAs<SupplierDTO>();

                    this.FetchSupplierBalances(new List<SupplierDTO>() { supplierDTO }, serviceHeader);

                    return supplierDTO;
                }
                return null;
            }
        }

        public async Task<SupplierDTO> FindSupplierAsync(Guid supplierId, ServiceHeader serviceHeader)
        {
            using (var scope = this._dbContextScopeFactory.CreateReadOnly())
            {
                var supplier = await this._supplierRepository.GetAsync(supplierId, serviceHeader);
                if (supplier != null)
                {
                    var supplierDTO = supplier.ProjectedAs<SupplierDTO>();

                    this.FetchSupplierBalances(new List<SupplierDTO>() { supplierDTO }, serviceHeader);

                    return supplierDTO;
                }
                return null;
            }
        }

        /// <summary>
        /// Replaces all of a supplier's links: every existing link for the supplier is removed,
        /// then one link is added per entry in supplyCategories, duplicates included. An empty list
        /// therefore clears all links. A null list or an unknown supplier returns false without
        /// saving.
        /// </summary>
        public async Task<bool> UpdateSupplyCategoriesAsync(Guid supplierId, List<SupplyCategoryDTO> supplyCategories, ServiceHeader serviceHeader)
        {
            if (supplyCategories != null)
            {
                using (var scope = this._dbContextScopeFactory.Create())
                {
                    var persisted = await this._supplierRepository.GetAsync(supplierId, serviceHeader);
                    if (persisted != null)
                    {
                        var spec = SupplierSupplyCategorySpecifications.WithSupplierId(supplierId);
                        var supplierSupplyCategories = await this._supplierSupplyCategoryRepository.AllMatchingAsync(spec, serviceHeader);
                        if (supplierSupplyCategories != null)
                        {
                            supplierSupplyCategories.ForEach(x => this._supplierSupplyCategoryRepository.Remove(x, serviceHeader));
                        }

                        if (supplyCategories.Any())
                        {
                            foreach (var supplyCategory in supplyCategories)
                            {
                                var newSupplierSupplyCategory = SupplierSupplyCategoryFactory.CreateSupplierSupplyCategory(persisted.Id, supplyCategory.Id);
                                this._supplierSupplyCategoryRepository.Add(newSupplierSupplyCategory, serviceHeader);
                            }
                        }
                        // The >= 0 test makes any save that completes return true, even when
                        // nothing was written, for example an empty list for a supplier that had
                        // no links.
                        return await scope.SaveChangesAsync(serviceHeader) >= 0;
                    }
                    return false;
                }
            }
            return false;
        }

        public async Task<List<SupplyCategoryDTO>> FindSupplyCategoriesAsync(Guid supplierId, ServiceHeader serviceHeader)
        {
            // Guid.Empty returns null without querying, as does a null link collection from the
            // repository.
            if (supplierId != Guid.Empty)
            {
                using (var scope = this._dbContextScopeFactory.CreateReadOnly())
                {
                    var spec = SupplierSupplyCategorySpecifications.WithSupplierId(supplierId);
                    var supplierSupplyCategories = await this._supplierSupplyCategoryRepository.AllMatchingAsync(spec, serviceHeader);
                    if (supplierSupplyCategories != null)
                    {
                        // Links are projected to join DTOs, and only the SupplyCategory of each is
                        // kept, so the result lists categories rather than links.
                        return supplierSupplyCategories.ProjectedAsCollection<SupplierSupplyCategoryDTO>()
                                                       .Select(p => p.SupplyCategory)
                                                       .ToList();
                    }
                    return null;
                }
            }
            return null;
        }

        #region Privates

        /// <summary>
        /// Sets AvailableBalance in place on each DTO, making one service call per supplier. A
        /// supplier type without a chart of account id is passed as Guid.Empty. DateTime.Now is
        /// read separately for each supplier, so every balance is as of the moment its own call is
        /// made.
        /// </summary>
        private void FetchSupplierBalances(List<SupplierDTO> supplierDTOs, ServiceHeader serviceHeader)
        {
            if (supplierDTOs != null && supplierDTOs.Any())
            {
                supplierDTOs.ForEach(supplierDTO =>
                    supplierDTO.AvailableBalance = this._sqlCommandAppService.FindReferenceEntityAvailableBalance(
                                                        supplierDTO.Id,
                                                        supplierDTO.SupplierTypeChartOfAccountId.HasValue ? supplierDTO.SupplierTypeChartOfAccountId.Value : Guid.Empty,
                                                        DateTime.Now,
                                                        serviceHeader));
            }
        }

        #endregion
    }
    #endregion
}
