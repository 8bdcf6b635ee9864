/*
 * Application-layer service that turns vehicle and vehicle-product DTOs into domain entities and
 * back, wrapping each repository call in a scope from the scope factory: writable scopes for adds
 * and updates, read-only scopes for queries. Writes validate the DTO, build a fresh entity through
 * the domain factory, then either add it or merge it onto the stored entity before saving. The
 * combined add and update overloads first save the vehicle in its own scope and then pass the
 * product list to UpdateVehicleProductsAsync. That method reconciles the stored products with the
 * incoming list by adding, updating or locking them. One lookup of products by vehicle goes
 * through the shared cache, keyed by application domain name and vehicle id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.VehicleFleetModule;
using Application.Seedwork;
using Domain.MainBoundedContext.VehicleFleetModule.Aggregates.VehicleAgg;
using Domain.MainBoundedContext.VehicleFleetModule.Aggregates.VehicleProductAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using LazyCache;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.VehicleFleetModule.Services
{
    public class VehicleAppService : IVehicleAppService
    {
        /// <summary>
        /// Source of the unit-of-work scopes; each public method opens its own, and methods that
        /// call other methods here end up with scopes opened inside the caller's scope.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<Vehicle> _vehicleRepository;
        private readonly IRepository<VehicleProduct> _vehicleProductRepository;
        /// <summary>
        /// Shared cache, read only by FindCachedVehicleProducts.
        /// </summary>
        private readonly IAppCache _appCache;

        /// <summary>
        /// Rejects any null dependency up front, so no later method needs to check the fields.
        /// </summary>
        public VehicleAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<Vehicle> vehicleRepository, IRepository<VehicleProduct> vehicleProductRepository, IAppCache appCache)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (vehicleRepository == null)
                throw new ArgumentNullException("vehicleRepository");
            if (vehicleProductRepository == null)
                throw new ArgumentNullException("vehicleProductRepository");
            if (appCache == null)
                throw new ArgumentNullException("appCache");

            _dbContextScopeFactory = dbContextScopeFactory;
            _vehicleRepository = vehicleRepository;
            _vehicleProductRepository = vehicleProductRepository;
            _appCache = appCache;
        }

        public async Task<VehicleDTO> AddNewVehicleAsync(VehicleDTO vehicleDTO, ServiceHeader serviceHeader)
        {
            // A DTO that fails validation throws with all its messages joined by newlines, and
            // nothing is written.
            vehicleDTO.ValidateAll();
            if (vehicleDTO.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, vehicleDTO.ErrorMessages));
            using (var uow = _dbContextScopeFactory.Create())
            {
                var newVehicle = VehicleFactory.CreateVehicle(vehicleDTO.CustomerId, vehicleDTO.VehicleRouteId, vehicleDTO.RegistrationNumber, vehicleDTO.FleetNumber, vehicleDTO.DocumentReferenceNumber, vehicleDTO.Remarks);
                // The factory's lock state is overridden so the entity matches the DTO's IsLocked
                // flag.
                if (vehicleDTO.IsLocked)
                    newVehicle.Lock();
                else
                    newVehicle.UnLock();
                _vehicleRepository.Add(newVehicle, serviceHeader);
                // The DTO is projected after saving, so it reflects the entity as saved; its Id is
                // what the product overload links products to.
                await uow.SaveChangesAsync(serviceHeader);
                return newVehicle.ProjectedAs<VehicleDTO>();
            }
        }

        /// <summary>
        /// The vehicle is committed in its own scope before any products are touched, so if product
        /// syncing then fails the vehicle stays saved. A null or empty product list skips syncing
        /// entirely.
        /// </summary>
        public async Task<bool> AddNewVehicleAsync(VehicleDTO vehicleDTO, List<VehicleProductDTO> vehicleProductDTOs, ServiceHeader serviceHeader)
        {
            var newVehicle = await AddNewVehicleAsync(vehicleDTO, serviceHeader);
            if (newVehicle != null && vehicleProductDTOs != null && vehicleProductDTOs.Any())
            {
               await UpdateVehicleProductsAsync(newVehicle.Id, vehicleProductDTOs, serviceHeader);
            }

            return newVehicle != null;
        }

        public async Task<bool> UpdateVehicleAsync(VehicleDTO vehicleDTO, ServiceHeader serviceHeader)
        {
            vehicleDTO.ValidateAll();
            if (vehicleDTO.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, vehicleDTO.ErrorMessages));
            using (var uow = _dbContextScopeFactory.Create())
            {
                // An unknown Id makes the method return false without saving, rather than throw.
                var vehicle = await _vehicleRepository.GetAsync(vehicleDTO.Id, serviceHeader);
                if (vehicle != null)
                {
                    // Instead of editing the loaded entity, a fresh one is built from the DTO and
                    // merged onto it. The serial number is copied across because the factory does
                    // not take one.
                    var modifiedVehicle = VehicleFactory.CreateVehicle(vehicleDTO.CustomerId, vehicleDTO.VehicleRouteId, vehicleDTO.RegistrationNumber, vehicleDTO.FleetNumber, vehicleDTO.DocumentReferenceNumber, vehicleDTO.Remarks);
                    modifiedVehicle.SerialNumber = vehicle.SerialNumber;
                    if (vehicleDTO.IsLocked)
                        modifiedVehicle.Lock();
                    else
                        modifiedVehicle.UnLock();

                    _vehicleRepository.Merge(vehicle, modifiedVehicle, serviceHeader);
                    // With >= 0, any save that completes counts as success, including one that
                    // writes no rows.
                    return await uow.SaveChangesAsync(serviceHeader) >= 0;
                }

                return false;
            }
        }

        public async Task<bool> UpdateVehicleAsync(VehicleDTO vehicleDTO, List<VehicleProductDTO> vehicleProductDTOs, ServiceHeader serviceHeader)
        {
            bool result = await UpdateVehicleAsync(vehicleDTO, serviceHeader);
            // Products are synced only when the vehicle update succeeded and the list has entries.
            // Passing an empty list therefore leaves existing products as they are rather than
            // locking them all.
            if (result && vehicleProductDTOs != null && vehicleProductDTOs.Any())
            {
               await UpdateVehicleProductsAsync(vehicleDTO.Id, vehicleProductDTOs, serviceHeader);
            }
            return result;
        }


        /// <summary>
        /// Returns null, not an empty list, when no vehicles exist.
        /// </summary>
        public async Task<List<VehicleDTO>> FindVehiclesAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var vehicles = await _vehicleRepository.GetAllAsync(serviceHeader);
                if (vehicles != null && vehicles.Any())
                    return vehicles.ProjectedAsCollection<VehicleDTO>();
                return null;
            }
        }

        /// <summary>
        /// Pages over all vehicles matched by the default specification, ordered by SequentialId.
        /// The entity page is projected to DTOs, and the total ItemsCount is carried across so
        /// callers can work out the page count. PageIndex and PageSize are left unset on the
        /// result.
        /// </summary>
        public async Task<PageCollectionInfo<VehicleDTO>> FindVehiclesAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = VehicleSpecifications.DefaultSpec();
                var orderByProperties = new List<string> { "SequentialId" };
                var vehiclePageCollectionInfo = await _vehicleRepository.AllMatchingPagedAsync(spec, pageIndex, pageSize, orderByProperties, true, serviceHeader);
                if (vehiclePageCollectionInfo != null)
                {
                    var projectedVehicles = vehiclePageCollectionInfo.PageCollection.ProjectedAsCollection<VehicleDTO>();
                    var count = vehiclePageCollectionInfo.ItemsCount;
                    var newPageCollectionInfo = new PageCollectionInfo<VehicleDTO>() { PageCollection = projectedVehicles, ItemsCount = count };
                    return newPageCollectionInfo;
                }

                return null;
            }
        }

        /// <summary>
        /// Same paging and ordering as the overload above, but vehicles are matched by the
        /// full-text specification built from text and vehicleFilter.
        /// </summary>
        public async Task<PageCollectionInfo<VehicleDTO>> FindVehiclesAsync(string text, int vehicleFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = VehicleSpecifications.VehicleFullText(text, vehicleFilter);
                var orderByProperties = new List<string> { "SequentialId" };
                var vehiclePageCollectionInfo = await _vehicleRepository.AllMatchingPagedAsync(spec, pageIndex, pageSize, orderByProperties, true, serviceHeader);
                if (vehiclePageCollectionInfo != null)
                {
                    var projectedVehicles = vehiclePageCollectionInfo.PageCollection.ProjectedAsCollection<VehicleDTO>();
                    var count = vehiclePageCollectionInfo.ItemsCount;
                    var newPageCollectionInfo = new PageCollectionInfo<VehicleDTO>() { PageCollection = projectedVehicles, ItemsCount = count };
                    return newPageCollectionInfo;
                }

                return null;
            }
        }

        public async Task<VehicleDTO> FindVehicleAsync(Guid vehicleId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var vehicle = await _vehicleRepository.GetAsync(vehicleId, serviceHeader);
                if (vehicle != null)
                    return vehicle.ProjectedAs<VehicleDTO>();
                return null;
            }
        }

        /// <summary>
        /// UpdateVehicleProductsAsync uses this to decide whether an incoming product Id is already
        /// stored.
        /// </summary>
        public async Task<VehicleProductDTO> FindVehicleProductAsync(Guid vehicleProductId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {

                VehicleProduct vehicleProduct = await _vehicleProductRepository.GetAsync(vehicleProductId, serviceHeader);
                if (vehicleProduct != null)
                    return vehicleProduct.ProjectedAs<VehicleProductDTO>();
                return null;
            }
        }

        /// <summary>
        /// Returns an empty list when the vehicle has no products; it returns null only if the
        /// repository itself returns null.
        /// </summary>
        public async Task<List<VehicleProductDTO>> FindVehicleProductsAsync(Guid vehicleId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = VehicleProductSpecifications.VehicleProductWithVehicleId(vehicleId);
                var vehicleProducts = await _vehicleProductRepository.AllMatchingAsync(spec, serviceHeader);
                if (vehicleProducts != null)
                    return vehicleProducts.ProjectedAsCollection<VehicleProductDTO>();
                return null;
            }
        }


        /// <summary>
        /// Same as the vehicle-id lookup, but matches products through the vehicle's registration
        /// number.
        /// </summary>
        public async Task<List<VehicleProductDTO>> FindVehicleProductsAsync(string registrationNumber, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = VehicleProductSpecifications.VehicleProductWithRegistrationNumber(registrationNumber);
                var vehicleProducts = await _vehicleProductRepository.AllMatchingAsync(spec, serviceHeader);
                if (vehicleProducts != null)
                    return vehicleProducts.ProjectedAsCollection<VehicleProductDTO>();
                return null;
            }
        }

        /// <summary>
        /// Synchronous twin of FindVehicleProductsAsync, needed because the cache loader below runs
        /// synchronously.
        /// </summary>
        public List<VehicleProductDTO> FindVehicleProducts(Guid vehicleId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = VehicleProductSpecifications.VehicleProductWithVehicleId(vehicleId);
                var vehicleProducts = _vehicleProductRepository.AllMatching(spec, serviceHeader);
                if (vehicleProducts != null)
                    return vehicleProducts.ProjectedAsCollection<VehicleProductDTO>();
                return null;
            }
        }

        public List<VehicleProductDTO> FindCachedVehicleProducts(Guid vehicleId, ServiceHeader serviceHeader)
        {
            // The key combines the header's domain name with the vehicle id in hyphenated form,
            // for example DomainX_VehicleProductsByVehicle_0f8fad5b-d9cb-469f-a165-70867728950e.
            // Separate domains and vehicles therefore never share an entry. Nothing in this class
            // removes entries, so writes made here are not seen by this method until the cache
            // drops the entry.
            return _appCache.GetOrAdd(string.Format("{0}_VehicleProductsByVehicle_{1}", serviceHeader.ApplicationDomainName, vehicleId.ToString("D")), () =>
            {
                return FindVehicleProducts(vehicleId, serviceHeader);
            });
        }

        public async Task<List<VehicleProductDTO>> FindLockedVehicleProductsAsync(Guid vehicleId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = VehicleProductSpecifications.LockedVehicleProductWithVehicleId(vehicleId);
                var vehicleProducts = await _vehicleProductRepository.AllMatchingAsync(spec, serviceHeader);
                if (vehicleProducts != null)
                    return vehicleProducts.ProjectedAsCollection<VehicleProductDTO>();
                return null;
            }
        }

        /// <summary>
        /// Unlike UpdateVehicleAsync, a null or invalid DTO returns false instead of throwing. The
        /// factory receives the DTO's VehicleId, so a caller that reattaches a product must set
        /// that Id first, as UpdateVehicleProductsAsync does.
        /// </summary>
        public async Task<bool> UpdateVehicleProductAsync(VehicleProductDTO vehicleProductDTO, ServiceHeader serviceHeader)
        {
            if (vehicleProductDTO == null)
                return false;

            vehicleProductDTO.ValidateAll();
            if (vehicleProductDTO.HasErrors)
                return false;

            using (var uow = _dbContextScopeFactory.Create())
            {
                var vehicleProduct = await _vehicleProductRepository.GetAsync(vehicleProductDTO.Id, serviceHeader);
                if (vehicleProduct != null)
                {
                    var modifiedVehicleProduct = VehicleProductFactory.CreateVehicleProduct(vehicleProductDTO.VehicleId, vehicleProductDTO.VehicleFleetProductId, vehicleProductDTO.CustomerAccountId, vehicleProductDTO.Contribution, vehicleProductDTO.Remarks, vehicleProductDTO.IsLocked);
                    _vehicleProductRepository.Merge(vehicleProduct, modifiedVehicleProduct, serviceHeader);
                    return await uow.SaveChangesAsync(serviceHeader) >= 0;
                }
                return false;
            }
        }

        /// <summary>
        /// Reconciles the vehicle's stored products with the incoming list. Matching entries are
        /// skipped, new or changed entries are added or updated, and stored entries missing from
        /// the list are locked rather than deleted.
        /// </summary>
        public async Task<bool> UpdateVehicleProductsAsync(Guid vehicleId, List<VehicleProductDTO> vehicleProductDTOs, ServiceHeader serviceHeader)
        {
            using (var uow = _dbContextScopeFactory.Create())
            {
                // The current state is read through a read-only scope nested inside this writable
                // one.
                var currentVehicleProductsDTOs = await FindVehicleProductsAsync(vehicleId, serviceHeader);
                if (currentVehicleProductsDTOs != null && currentVehicleProductsDTOs.Any())
                {
                    var currentVehicleProducts = (currentVehicleProductsDTOs ?? new List<VehicleProductDTO>()).Select(c => c);
                    var updateVehicleProducts = (vehicleProductDTOs ?? new List<VehicleProductDTO>()).Select(c => c);
                    // The comparer decides which stored products already match an incoming one.
                    // These LINQ queries are deferred, so they run again on each Any and foreach,
                    // and Except also drops duplicates under the comparer. Example: stored {A, B}
                    // and incoming {B, C} give skip {B}, insert {C} and delete {A}.
                    var skipVehicleProducts = currentVehicleProducts.Intersect(updateVehicleProducts, new VehicleProductDTOEqualityComparer());
                    // items to insert
                    var insertSet = updateVehicleProducts.Except(skipVehicleProducts, new VehicleProductDTOEqualityComparer());
                    // items to delete
                    var deleteSet = currentVehicleProducts.Except(skipVehicleProducts, new VehicleProductDTOEqualityComparer());
                    // Collects the Ids handled by the insert loop, so the delete loop does not
                    // lock a product that was just updated.
                    var skipGuids = new List<Guid>();

                    if (insertSet != null && insertSet.Any())
                    {
                        foreach (var vehicleProductDTO in insertSet)
                        {
                            skipGuids.Add(vehicleProductDTO.Id);
                            // If the incoming Id is already stored, for example a changed version
                            // of a current product, that product is updated and reattached to this
                            // vehicle. An unknown Id becomes a new product, built by the factory
                            // without the DTO's Id.
                            var existVehicleProduct = await FindVehicleProductAsync(vehicleProductDTO.Id, serviceHeader);
                            if (existVehicleProduct == null)
                            {
                                var newVehicleProduct = VehicleProductFactory.CreateVehicleProduct(vehicleId, vehicleProductDTO.VehicleFleetProductId, vehicleProductDTO.CustomerAccountId, vehicleProductDTO.Contribution, vehicleProductDTO.Remarks, vehicleProductDTO.IsLocked);
                                _vehicleProductRepository.Add(newVehicleProduct, serviceHeader);
                            }
                            else
                            {
                                vehicleProductDTO.VehicleId = vehicleId;
                                await UpdateVehicleProductAsync(vehicleProductDTO, serviceHeader);
                            }
                        }

                    }


                    if (deleteSet != null && deleteSet.Any())
                    {
                        foreach (var vehicleProductDTO in deleteSet)
                        {
                            // Example: if stored A gets new Remarks and the comparer treats old
                            // and new A as different, A lands in both sets. The insert loop
                            // updates it, and this check stops the delete loop from then locking
                            // it.
                            if (skipGuids.Any(x => x == vehicleProductDTO.Id))
                                continue;
                            // Removal is done by locking: the stored product is kept and marked
                            // IsLocked through the normal update path.
                            vehicleProductDTO.IsLocked = true;
                            await UpdateVehicleProductAsync(vehicleProductDTO, serviceHeader);

                        }
                    }
                }
                else
                {
                    // With no stored products, every incoming entry is added as new under
                    // vehicleId, whatever VehicleId the DTO carries.
                    if (vehicleProductDTOs != null && vehicleProductDTOs.Any())
                    {
                        foreach (var vehicleProductDTO in vehicleProductDTOs)
                        {
                            var newVehicleProduct = VehicleProductFactory.CreateVehicleProduct(vehicleId, vehicleProductDTO.VehicleFleetProductId, vehicleProductDTO.CustomerAccountId, vehicleProductDTO.Contribution, vehicleProductDTO.Remarks, vehicleProductDTO.IsLocked);
                            _vehicleProductRepository.Add(newVehicleProduct, serviceHeader);
                        }

                    }

                }

                // Adds queued in this scope are written by this save, and the result follows the
                // same >= 0 success rule.
                return await uow.SaveChangesAsync(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Runs synchronously despite its name and saves with SaveChanges. It returns the projected
        /// DTO, or null when given null, and runs no validation on the DTO.
        /// </summary>
        public VehicleProductDTO AddVehicleProductAsync(VehicleProductDTO vehicleProductDTO, ServiceHeader serviceHeader)
        {
            VehicleProduct vehicleProduct;
            VehicleProductDTO vehicleProductDto;
            if (vehicleProductDTO != null)
                using (var uow = _dbContextScopeFactory.Create())
                {
                    vehicleProduct = VehicleProductFactory.CreateVehicleProduct(vehicleProductDTO.VehicleId, vehicleProductDTO.VehicleFleetProductId, vehicleProductDTO.CustomerAccountId, vehicleProductDTO.Contribution, vehicleProductDTO.Remarks, vehicleProductDTO.IsLocked);
                    _vehicleProductRepository.Add(vehicleProduct, serviceHeader);
                    uow.SaveChanges(serviceHeader);
                    vehicleProductDto = vehicleProduct.ProjectedAs<VehicleProductDTO>();
                }
            else
                return null;
            return vehicleProductDto;
        }


        /// <summary>
        /// Synchronously pages the products of vehicle vehicleTd that match text, ordered by
        /// SequentialId. Unlike the vehicle pagers, the result also records the requested PageIndex
        /// and PageSize.
        /// </summary>
        public PageCollectionInfo<VehicleProductDTO> FindVehicleProductsByVehicleIdAndFilterInPageAsync(Guid vehicleTd, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = VehicleProductSpecifications.VehicleProductWithVehicleId(vehicleTd, text);

                var orderByProperties = new List<string> { "SequentialId" };

                var pageCollectionInfo = _vehicleProductRepository.AllMatchingPaged(spec, pageIndex, pageSize, orderByProperties, true, serviceHeader);
                if (pageCollectionInfo != null)
                {
                    var projectedVehicleProducts = pageCollectionInfo.PageCollection.ProjectedAsCollection<VehicleProductDTO>();
                    var count = pageCollectionInfo.ItemsCount;
                    var newPageCollectionInfo = new PageCollectionInfo<VehicleProductDTO>() { PageCollection = projectedVehicleProducts, ItemsCount = count, PageIndex = pageIndex, PageSize = pageSize };
                    return newPageCollectionInfo;
                }

                return null;
            }
        }
    }
}
