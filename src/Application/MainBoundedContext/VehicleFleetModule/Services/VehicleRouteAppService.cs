/*
 * Provides create, update and read operations for vehicle routes, converting VehicleRouteDTO
 * objects to domain entities and back. The two write methods validate the DTO, build a route from
 * its description alone, set its lock state through Lock or UnLock and save within a writable
 * scope. Reads use read-only scopes and project entities into DTOs, either as a full list or as a
 * page filtered by a specification and ordered by one fixed key. Both dependencies are set once in
 * the constructor and shared by all calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using Valrezo.EntityFramework.Interfaces;
using Domain.MainBoundedContext.VehicleFleetModule.Aggregates.VehicleRouteAgg;
using Domain.Seedwork;
using Application.MainBoundedContext.DTO;
using System.ServiceModel;
using Infrastructure.Crosscutting.Framework.Utils;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.VehicleFleetModule;

namespace Application.MainBoundedContext.VehicleFleetModule.Services
{
    /// <summary>
    /// Provides the services for the VehicleRoute Root Aggregate.
    /// </summary>
    public class VehicleRouteAppService : IVehicleRouteAppService
    {
        /// <summary>
        /// Supplies a writable scope for add and update and a read-only scope for each find method;
        /// every method disposes its scope through a using block.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        /// <summary>
        /// Repository for routes, used only while one of the factory's scopes is open.
        /// </summary>
        private readonly IRepository<VehicleRoute> _vehicleRouteRepository;

        /// <summary>
        /// Constructs a new VehicleRouteAppService.
        /// </summary>
        /// <param name="dbContextScopeFactory"></param>
        /// <param name="vehicleRouteRepository"></param>
        public VehicleRouteAppService(
                    IDbContextScopeFactory dbContextScopeFactory,
                    IRepository<VehicleRoute> vehicleRouteRepository)
        {
            // Null dependencies are rejected at construction, so a missing registration cannot
            // surface later as a null reference inside a service call.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (vehicleRouteRepository == null)
                throw new ArgumentNullException("vehicleRouteRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _vehicleRouteRepository = vehicleRouteRepository;
        }

        #region Service Methods

        /// <summary>
        /// Add a new VehicleRoute to the repository.
        /// </summary>
        public async Task<VehicleRouteDTO> AddNewVehicleRouteAsync(VehicleRouteDTO vehicleRouteDTO,
                                                                   ServiceHeader serviceHeader)
        {
            // Validation runs before a scope is opened; the thrown message joins every error on
            // its own line.
            vehicleRouteDTO.ValidateAll();
            if (vehicleRouteDTO.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, vehicleRouteDTO.ErrorMessages));

            using (var scope = _dbContextScopeFactory.Create())
            {
                // The factory takes only the description, so the lock state has to be applied as a
                // separate step.
                var newVehicleRoute = VehicleRouteFactory.CreateVehicleRoute(vehicleRouteDTO.Description);
                // One of Lock or UnLock runs on each path, so the new entity's lock state follows
                // IsLocked explicitly in both directions.
                if (vehicleRouteDTO.IsLocked) { newVehicleRoute.Lock(); } else { newVehicleRoute.UnLock(); };
                _vehicleRouteRepository.Add(newVehicleRoute, serviceHeader);
                // The save's result is not checked; only an exception stops the method before the
                // projection below.
                await scope.SaveChangesAsync(serviceHeader);
                return newVehicleRoute.ProjectedAs<VehicleRouteDTO>();
            }
        }

        /// <summary>
        /// Updates a VehicleRoute on the repository.
        /// </summary>
        public async Task<bool> UpdateVehicleRouteAsync(VehicleRouteDTO vehicleRouteDTO,
                                                        ServiceHeader serviceHeader)
        {
            vehicleRouteDTO.ValidateAll();
            if (vehicleRouteDTO.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, vehicleRouteDTO.ErrorMessages));

            using (var scope = _dbContextScopeFactory.Create())
            {
                // The route to change is looked up by the DTO's Id inside the writable scope that
                // will save it.
                var existingVehicleRoute = await _vehicleRouteRepository.GetAsync(vehicleRouteDTO.Id, serviceHeader);
                // An unknown Id skips the merge and the save and returns false, while invalid
                // input throws before reaching this point.
                if (existingVehicleRoute != null)
                {
                    var updateVehicleRoute = VehicleRouteFactory.CreateVehicleRoute(vehicleRouteDTO.Description);
                    // The lock state is set on the built entity before Merge in the same way as on
                    // add, so locking and unlocking are handled by one code path.
                    if (vehicleRouteDTO.IsLocked) { updateVehicleRoute.Lock(); } else { updateVehicleRoute.UnLock(); };
                    _vehicleRouteRepository.Merge(existingVehicleRoute, updateVehicleRoute, serviceHeader);
                    // Any non-negative save result, zero included, yields true.
                    return await scope.SaveChangesAsync(serviceHeader) >= 0;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns null rather than an empty list when the repository returns nothing, so callers
        /// must check for null.
        /// </summary>
        public async Task<List<VehicleRouteDTO>> FindVehicleRoutesAsync(ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var repoResult = await _vehicleRouteRepository.GetAllAsync(serviceHeader);
                // The null check short-circuits ahead of Any, so Any is never called on a null
                // result.
                if (repoResult != null && repoResult.Any())
                {
                    return repoResult.ProjectedAsCollection<VehicleRouteDTO>();
                }
                return null;
            }
        }

        public async Task<PageCollectionInfo<VehicleRouteDTO>> FindVehicleRoutesAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            // Single ordering key shared with the text overload, with orderByDirection true in
            // both, so the two overloads sort pages the same way.
            var sequentialOrders = new List<string>() { "SequentialId" };

            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var filterSpec = VehicleRouteSpecifications.DefaultSpec();
                var repoResult = await _vehicleRouteRepository.AllMatchingPagedAsync(
                                                                                                        specification: filterSpec,
                                                                                                        pageIndex: pageIndex,
                                                                                                        pageSize: pageSize,
                                                                                                        sequentialOrders: sequentialOrders,
                                                                                                        orderByDirection: true,
                                                                                                        serviceHeader: serviceHeader
                                                                                                    );
                // Only a null repository result yields null; an empty page still comes back
                // wrapped with the repository's count.
                if (repoResult != null)
                {
                    var pQuery = repoResult.PageCollection.ProjectedAsCollection<VehicleRouteDTO>();
                    var pCount = repoResult.ItemsCount;
                    var pagedResult = new PageCollectionInfo<VehicleRouteDTO>()
                    {
                        PageCollection = pQuery,
                        ItemsCount = pCount
                    };
                    return pagedResult;
                }
                return null;
            }
        }

        /// <summary>
        /// Differs from the overload above only in filtering by FullText(text); the text is passed
        /// through unchecked.
        /// </summary>
        public async Task<PageCollectionInfo<VehicleRouteDTO>> FindVehicleRoutesAsync(string text,
                                                                                      int pageIndex,
                                                                                      int pageSize,
                                                                                      ServiceHeader serviceHeader)
        {
            var sequentialOrders = new List<string>() { "SequentialId" };

            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var filterSpec = VehicleRouteSpecifications.FullText(text);
                var repoResult = await _vehicleRouteRepository.AllMatchingPagedAsync(
                                                                                                        specification: filterSpec,
                                                                                                        pageIndex: pageIndex,
                                                                                                        pageSize: pageSize,
                                                                                                        sequentialOrders: sequentialOrders,
                                                                                                        orderByDirection: true,
                                                                                                        serviceHeader: serviceHeader
                                                                                                    );
                if (repoResult != null)
                {
                    var pQuery = repoResult.PageCollection.ProjectedAsCollection<VehicleRouteDTO>();
                    var pCount = repoResult.ItemsCount;
                    var pagedResult = new PageCollectionInfo<VehicleRouteDTO>()
                    {
                        PageCollection = pQuery,
                        ItemsCount = pCount
                    };
                    return pagedResult;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns null when no route has the given Id, whereas update reports the same case with
        /// false.
        /// </summary>
        public async Task<VehicleRouteDTO> FindVehicleRouteAsync(Guid vehicleRouteId, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var repoResult = await _vehicleRouteRepository.GetAsync(vehicleRouteId, serviceHeader);
                if (repoResult != null)
                {
                    return repoResult.ProjectedAs<VehicleRouteDTO>();
                }
                return null;
            }
        }
        #endregion
    }
}
