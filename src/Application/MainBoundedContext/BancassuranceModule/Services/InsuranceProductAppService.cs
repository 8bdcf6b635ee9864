/*
 * Manages insurance products for callers in DTO form. Each method opens a context scope from the
 * injected factory, works through the generic repository, and maps entities back to
 * InsuranceProductDTO with the projection extensions. Add and update first validate the DTO, then
 * build an entity with InsuranceProductFactory, set its lock state and commit with
 * SaveChangesAsync inside a writable scope. Reads run inside a read-only scope. Missing input, an
 * unknown id or an empty list come back as null or false rather than as an exception.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Infrastructure.Crosscutting.Framework.Utils;
using Domain.Seedwork.Specification;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Domain.Seedwork;
using Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsuranceProductAgg;
using Valrezo.EntityFramework.Interfaces;
using Application.MainBoundedContext.DTO.BancassuranceModule;

namespace Application.MainBoundedContext.BancassuranceModule.Services
{
    public class InsuranceProductAppService : IInsuranceProductAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<InsuranceProduct> _insuranceProductRepository;

        /// <summary>
        /// Fails fast on a missing dependency, so no later method has to null-check these fields.
        /// </summary>
        public InsuranceProductAppService(IDbContextScopeFactory dbContextScopeFactory,
                                          IRepository<InsuranceProduct> insuranceProductRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (insuranceProductRepository == null)
                throw new ArgumentNullException("insuranceProductRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _insuranceProductRepository = insuranceProductRepository;
        }

        public async Task<InsuranceProductDTO> AddInsuranceProductAsync(InsuranceProductDTO insuranceProductDTO,
                                                                        ServiceHeader serviceHeader)
        {
            // A null DTO gives null, not an exception, so callers must check the result.
            if (insuranceProductDTO == null)
                return null;

            //---PROTEGER LA ENTRADA
            insuranceProductDTO.ValidateAll();

            // Validation runs before any scope is opened, so invalid input never reaches the
            // database; two error messages become a two-line exception message.
            if (insuranceProductDTO.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, insuranceProductDTO.ErrorMessages));
            //---PROTEGER LA ENTRADA

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // The entity is built only from the insurance type, chart of account and
                // description; the DTO's Id is not passed to the factory.
                var insuranceProduct = InsuranceProductFactory.CreateInsuranceProduct(insuranceProductDTO.InsuranceTypeId, insuranceProductDTO.ChartOfAccountId, insuranceProductDTO.Description);
                // The lock state is set in both branches, so the entity follows the DTO flag
                // whatever state the factory leaves it in.
                if (insuranceProductDTO.IsLocked)
                    insuranceProduct.Lock();
                else
                    insuranceProduct.UnLock();

                // Add only registers the entity in the scope's context; nothing is stored until
                // SaveChangesAsync below.
                _insuranceProductRepository.Add(insuranceProduct, serviceHeader);

                var resultSaving = await dbContextScope.SaveChangesAsync(serviceHeader);
                // Any non-negative save result, including 0, counts as success and the saved
                // entity is projected back; a negative result gives null.
                return resultSaving >= 0 ? insuranceProduct.ProjectedAs<InsuranceProductDTO>() : null;
            }
        }
        public async Task<InsuranceProductDTO> FindInsuranceProductAsync(Guid insuranceProductId,
                                                                         ServiceHeader serviceHeader)
        {
            // An empty Guid returns null at once, without opening a scope or querying.
            if (insuranceProductId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var insuranceProduct = await _insuranceProductRepository.GetAsync(insuranceProductId, serviceHeader);
                return insuranceProduct != null ? insuranceProduct.ProjectedAs<InsuranceProductDTO>() : null;
            }
        }
        public async Task<List<InsuranceProductDTO>> FindInsuranceProductsAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var insuranceProducts = await _insuranceProductRepository.GetAllAsync(serviceHeader);
                // An empty result set gives null rather than an empty list, so callers must treat
                // null as "no products".
                return insuranceProducts != null && insuranceProducts.Any() ? insuranceProducts.ProjectedAsCollection<InsuranceProductDTO>() : null;
            }
        }
        public async Task<PageCollectionInfo<InsuranceProductDTO>> FindInsuranceProductsAsync(int pageIndex,
                                                                                              int pageSize,
                                                                                              ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The default specification makes this overload an unfiltered page over all
                // products.
                var specAll = InsuranceProductSpecifications.DefaultSpec();
                // The same navigation property list and the true flag are passed in the
                // text-search overload below, so change both together to keep the two pagings
                // consistent.
                var navigationProperties = new List<string>
                                                {
                                                    "SequentialId"
                                                };
                var pageCollection = await _insuranceProductRepository.AllMatchingPagedAsync(specAll,
                                                                                pageIndex, pageSize,
                                                                                navigationProperties,
                                                                                true,
                                                                                serviceHeader);

                // A null page from the repository gives null. Otherwise the entities are projected
                // to DTOs and the repository's ItemsCount is copied unchanged.
                if (pageCollection != null)
                {
                    var itemsDTO = pageCollection.PageCollection.ProjectedAsCollection<InsuranceProductDTO>();
                    int itemsCount = pageCollection.ItemsCount;

                    return new PageCollectionInfo<InsuranceProductDTO>
                    {
                        PageCollection = itemsDTO,
                        ItemsCount = itemsCount
                    };
                }

                return null;
            }
        }
        public async Task<PageCollectionInfo<InsuranceProductDTO>> FindInsuranceProductsAsync(string text,
                                                                                                                    int pageIndex,
                                                                                                                    int pageSize,
                                                                                                                    ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Null, empty or whitespace-only text such as "  " falls back to the default
                // specification, so it pages exactly like the overload above.
                var specification = string.IsNullOrWhiteSpace(text) ? InsuranceProductSpecifications.DefaultSpec()
                                                                  : InsuranceProductSpecifications.FullText(text);

                var navigationProperties = new List<string>
                                                {
                                                    "SequentialId"
                                                };
                var pageCollection = await _insuranceProductRepository.AllMatchingPagedAsync(specification,
                                                                                pageIndex, pageSize,
                                                                                navigationProperties,
                                                                                true,
                                                                                serviceHeader);

                if (pageCollection != null)
                {
                    var itemsDTO = pageCollection.PageCollection.ProjectedAsCollection<InsuranceProductDTO>();
                    int itemsCount = pageCollection.ItemsCount;

                    return new PageCollectionInfo<InsuranceProductDTO>
                    {
                        PageCollection = itemsDTO,
                        ItemsCount = itemsCount
                    };
                }

                return null;
            }
        }
        public async Task<bool> UpdateInsuranceProductAsync(InsuranceProductDTO insuranceProductDTO,
                                                            ServiceHeader serviceHeader)
        {
            if (insuranceProductDTO == null)
                return false;

            //---PROTEGER LA ENTRADA
            insuranceProductDTO.ValidateAll();

            if (insuranceProductDTO.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, insuranceProductDTO.ErrorMessages));
            //---PROTEGER LA ENTRADA

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // The stored entity is loaded in the same writable scope that later saves, so
                // Merge and SaveChangesAsync work on one context.
                var found = await _insuranceProductRepository.GetAsync(insuranceProductDTO.Id, serviceHeader);
                if (found != null)
                {
                    // A new entity carries the incoming values, and Merge receives both it and the
                    // loaded entity; the lock flag is applied to the new one first.
                    var insuranceProduct = InsuranceProductFactory.CreateInsuranceProduct(insuranceProductDTO.InsuranceTypeId, insuranceProductDTO.ChartOfAccountId, insuranceProductDTO.Description);
                    if (insuranceProductDTO.IsLocked)
                        insuranceProduct.Lock();
                    else
                        insuranceProduct.UnLock();

                    _insuranceProductRepository.Merge(found, insuranceProduct, serviceHeader);

                    var resultSaving = await dbContextScope.SaveChangesAsync(serviceHeader);
                    // Returns true for any non-negative save result, 0 included.
                    return resultSaving >= 0;
                }

                // An Id with no stored product returns false without saving anything.
                return false;
            }
        }
    }
}
