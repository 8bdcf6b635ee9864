/*
 * Stores and reads vehicle fleet products: DTOs are validated, turned into domain entities by
 * VehicleFleetProductFactory, and written through the repository inside a writable scope from the
 * scope factory. Reads run inside read-only scopes and map entities back to DTOs. Add and update
 * call SaveChangesAsync on the scope they opened, inside the using block, so the changes are saved
 * before the scope is disposed. Every lookup that finds nothing returns null rather than an empty
 * list or page, so callers must null-check.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.VehicleFleetModule;
using Application.Seedwork;
using Domain.MainBoundedContext.VehicleFleetModule.Aggregates.VehicleFleetProductAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.VehicleFleetModule.Services
{
    public class VehicleFleetProductAppService : IVehicleFleetProductAppService
    {
        /// <summary>
        /// Supplies the scopes every method opens; add and update save through the writable scope
        /// they create from it.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<VehicleFleetProduct> _vehicleFleetProductRepository;

        public VehicleFleetProductAppService(
        IDbContextScopeFactory dbContextScopeFactory,
        IRepository<VehicleFleetProduct> vehicleFleetProductRepository)
        {
            // Both dependencies are checked up front, so a null one fails when the service is
            // built rather than on the first call; the exception names the missing parameter.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (vehicleFleetProductRepository == null)
                throw new ArgumentNullException("vehicleFleetProductRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _vehicleFleetProductRepository = vehicleFleetProductRepository;
        }

        public async Task<VehicleFleetProductDTO> AddNewVehicleFleetProductAsync(VehicleFleetProductDTO vehicleFleetProductDTO, ServiceHeader serviceHeader)
        {

            // Validation runs before any scope is opened, so an invalid DTO never reaches the
            // repository; all error messages are joined with newlines, e.g. two errors give a
            // two-line InvalidOperationException message.
            vehicleFleetProductDTO.ValidateAll();

            if (vehicleFleetProductDTO.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, vehicleFleetProductDTO.ErrorMessages));

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                // The entity is built from DTO values only; the DTO's Id is not passed to the
                // factory.
                VehicleFleetProduct vehicleFleetProduct = VehicleFleetProductFactory.CreateVehicleFleetProduct(
                    vehicleFleetProductDTO.SavingsProductId, 
                    vehicleFleetProductDTO.InvestmentProductId,
                    vehicleFleetProductDTO.ProductType, vehicleFleetProductDTO.Description, vehicleFleetProductDTO.MinimumContribution,
                    vehicleFleetProductDTO.Priority, vehicleFleetProductDTO.IsStatutory);

                // Both branches set the lock state explicitly, so the saved entity's locked state
                // always follows the DTO's IsLocked flag.
                if (vehicleFleetProductDTO.IsLocked) 
                {
                    vehicleFleetProduct.Lock();
                } else {
                    vehicleFleetProduct.UnLock();
                }

                // The entity is registered with the repository and then saved through the same
                // scope; both happen before the using block disposes the scope.
                _vehicleFleetProductRepository.Add(vehicleFleetProduct, serviceHeader);
                await dbContextScope.SaveChangesAsync(serviceHeader);
                // The returned DTO is projected from the saved entity, not echoed from the input.
                return vehicleFleetProduct.ProjectedAs<VehicleFleetProductDTO>();
            }
        }

        /// <summary>
        /// Returns false when no stored product has the DTO's Id; invalid input throws instead of
        /// returning false.
        /// </summary>
        public async Task<bool> UpdateVehicleFleetProductAsync(VehicleFleetProductDTO vehicleFleetProductDTO, ServiceHeader serviceHeader)
        {

            vehicleFleetProductDTO.ValidateAll();

            if (vehicleFleetProductDTO.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, vehicleFleetProductDTO.ErrorMessages));

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                VehicleFleetProduct persisted = await _vehicleFleetProductRepository.GetAsync(vehicleFleetProductDTO.Id, serviceHeader);

                if (persisted != null) 
                {
                    // A fresh entity is built from the DTO and handed to Merge together with the
                    // loaded one; the loaded entity's properties are not set here.
                    VehicleFleetProduct vehicleFleetProduct = VehicleFleetProductFactory.CreateVehicleFleetProduct(
                        vehicleFleetProductDTO.SavingsProductId, 
                        vehicleFleetProductDTO.InvestmentProductId,
                        vehicleFleetProductDTO.ProductType, vehicleFleetProductDTO.Description, vehicleFleetProductDTO.MinimumContribution,
                        vehicleFleetProductDTO.Priority, vehicleFleetProductDTO.IsStatutory);

                    if (vehicleFleetProductDTO.IsLocked) 
                    {
                        vehicleFleetProduct.Lock();
                    } else {
                        vehicleFleetProduct.UnLock();
                    }
                
                    _vehicleFleetProductRepository.Merge(persisted, vehicleFleetProduct, serviceHeader);
                    // The result is true for any non-negative save count, including zero.
                    return (await dbContextScope.SaveChangesAsync(serviceHeader)) >= 0;
                }

                return false;
            }
        }

        /// <summary>
        /// Unpaged listing of all products; a null or empty result gives null, not an empty list.
        /// </summary>
        public async Task<List<VehicleFleetProductDTO>> FindVehicleFleetProductsAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                List<VehicleFleetProduct> vehicleFleetProducts = await _vehicleFleetProductRepository.GetAllAsync(serviceHeader);

                if (vehicleFleetProducts != null && vehicleFleetProducts.Any())
                {
                    return vehicleFleetProducts.ProjectedAsCollection<VehicleFleetProductDTO>();
                }

                return null;
            }
        }

        /// <summary>
        /// Pages are ordered by SequentialId; a null result from the repository gives null,
        /// otherwise the page is projected and its ItemsCount copied unchanged.
        /// </summary>
        public async Task<PageCollectionInfo<VehicleFleetProductDTO>> FindVehicleFleetProductsAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<VehicleFleetProduct> spec = VehicleFleetProductSpecifications.DefaultSpec();

                var orderBy = new List<string>() { "SequentialId" };

                var itemsCollection = await _vehicleFleetProductRepository.AllMatchingPagedAsync(spec, pageIndex, pageSize, orderBy,
                    true, serviceHeader);

                if (itemsCollection != null)
                {
                    List<VehicleFleetProductDTO> vehicleFleetProductsDTO = itemsCollection.PageCollection.ProjectedAsCollection<VehicleFleetProductDTO>();
                    int itemsCount = itemsCollection.ItemsCount;

                    return new PageCollectionInfo<VehicleFleetProductDTO>()
                    {
                        PageCollection = vehicleFleetProductsDTO,
                        ItemsCount = itemsCount
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Same paging and ordering as the overload above, but filtered by FullText(text) instead
        /// of DefaultSpec.
        /// </summary>
        public async Task<PageCollectionInfo<VehicleFleetProductDTO>> FindVehicleFleetProductsAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<VehicleFleetProduct> spec = VehicleFleetProductSpecifications.FullText(text);

                var orderBy = new List<string>() { "SequentialId" };

                var itemsCollection = await _vehicleFleetProductRepository.AllMatchingPagedAsync(spec, pageIndex, pageSize, orderBy,
                    true, serviceHeader);

                if (itemsCollection != null)
                {
                    List<VehicleFleetProductDTO> vehicleFleetProductsDTO = itemsCollection.PageCollection.ProjectedAsCollection<VehicleFleetProductDTO>();
                    int itemsCount = itemsCollection.ItemsCount;

                    return new PageCollectionInfo<VehicleFleetProductDTO>()
                    {
                        PageCollection = vehicleFleetProductsDTO,
                        ItemsCount = itemsCount
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Returns null when no product has the given id.
        /// </summary>
        public async Task<VehicleFleetProductDTO> FindVehicleFleetProductAsync(Guid vehicleFleetProductId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                VehicleFleetProduct vehicleFleetProduct = await _vehicleFleetProductRepository.GetAsync(vehicleFleetProductId, serviceHeader);

                if (vehicleFleetProduct != null)
                {
                    return vehicleFleetProduct.ProjectedAs<VehicleFleetProductDTO>();
                }

                return null;
            }
        }

    }
}
