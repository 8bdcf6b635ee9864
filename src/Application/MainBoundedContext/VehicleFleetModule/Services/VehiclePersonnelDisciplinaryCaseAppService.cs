/*
 * Provides create, update and read operations for disciplinary case records, converting
 * VehiclePersonnelDisciplinaryCaseDTO objects to domain entities through a factory and back
 * through projection. The two write methods validate the DTO first, then open a writable scope,
 * build an entity from the DTO's fields and save through that scope. Reads open a read-only scope,
 * fetch from the repository and project the entities into DTOs. The three paged overloads share
 * one ordering key and differ only in the specification used to filter. Both injected dependencies
 * are set once at construction and shared by every call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using Valrezo.EntityFramework.Interfaces;
using Domain.MainBoundedContext.VehicleFleetModule.Aggregates.VehiclePersonnelDisciplinaryCaseAgg;
using Domain.Seedwork;
using Application.MainBoundedContext.DTO;
using System.ServiceModel;
using Infrastructure.Crosscutting.Framework.Utils;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.VehicleFleetModule;

namespace Application.MainBoundedContext.VehicleFleetModule.Services
{
    /// <summary>
    /// Provides the services for the VehiclePersonnelDisciplinaryCase Root Aggregate.
    /// </summary>
    public class VehiclePersonnelDisciplinaryCaseAppService : IVehiclePersonnelDisciplinaryCaseAppService
    {
        /// <summary>
        /// Supplies the writable scopes used by add and update and the read-only scopes used by
        /// every find method; each method wraps its scope in a using block, so it is disposed
        /// before the method returns or throws.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        /// <summary>
        /// Repository for the aggregate; each method calls it only while a scope from the factory
        /// above is open.
        /// </summary>
        private readonly IRepository<VehiclePersonnelDisciplinaryCase> _vehiclePersonnelDisciplinaryCaseRepository;

        /// <summary>
        /// Constructs a new VehiclePersonnelDisciplinaryCaseAppService.
        /// </summary>
        /// <param name="dbContextScopeFactory"></param>
        /// <param name="vehiclePersonnelDisciplinaryCaseRepository"></param>
        public VehiclePersonnelDisciplinaryCaseAppService(
                    IDbContextScopeFactory dbContextScopeFactory,
                    IRepository<VehiclePersonnelDisciplinaryCase> vehiclePersonnelDisciplinaryCaseRepository)
        {
            // Both dependencies are checked eagerly, so a missing registration fails when the
            // service is constructed rather than on its first call.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (vehiclePersonnelDisciplinaryCaseRepository == null)
                throw new ArgumentNullException("vehiclePersonnelDisciplinaryCaseRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _vehiclePersonnelDisciplinaryCaseRepository = vehiclePersonnelDisciplinaryCaseRepository;
        }

        #region Service Methods

        /// <summary>
        /// Add a new VehiclePersonnelDisciplinaryCase to the repository.
        /// </summary>
        public async Task<VehiclePersonnelDisciplinaryCaseDTO> AddNewVehiclePersonnelDisciplinaryCaseAsync(VehiclePersonnelDisciplinaryCaseDTO vehiclePersonnelDisciplinaryCaseDTO,
                                                                                                           ServiceHeader serviceHeader)
        {
            // Validation runs before any scope is created, so an invalid DTO throws without
            // opening a database context. The exception message joins every error message with
            // Environment.NewLine, so two errors appear on two separate lines.
            vehiclePersonnelDisciplinaryCaseDTO.ValidateAll();
            if (vehiclePersonnelDisciplinaryCaseDTO.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, vehiclePersonnelDisciplinaryCaseDTO.ErrorMessages));

            // A writable scope is needed here because the method saves; the using block disposes
            // it on both the normal return and an exception.
            using (var scope = _dbContextScopeFactory.Create())
            {
                // The factory receives the DTO's fields in its own parameter order, and the DTO's
                // Id is not among them, so a new record never takes its identity from the caller.
                var newVehiclePersonnelDisciplinaryCase = VehiclePersonnelDisciplinaryCaseFactory.CreateVehiclePersonnelDisciplinaryCase
                                                                    (
                                                                        vehiclePersonnelDisciplinaryCaseDTO.VehiclePersonnelId,
                                                                        vehiclePersonnelDisciplinaryCaseDTO.IncidentDate,
                                                                        vehiclePersonnelDisciplinaryCaseDTO.Description,
                                                                        vehiclePersonnelDisciplinaryCaseDTO.Court,
                                                                        vehiclePersonnelDisciplinaryCaseDTO.CourtDate,
                                                                        vehiclePersonnelDisciplinaryCaseDTO.CashBail,
                                                                        vehiclePersonnelDisciplinaryCaseDTO.SentForRefunds,
                                                                        vehiclePersonnelDisciplinaryCaseDTO.Refunded,
                                                                        vehiclePersonnelDisciplinaryCaseDTO.Orders,
                                                                        vehiclePersonnelDisciplinaryCaseDTO.FinalOrders,
                                                                        vehiclePersonnelDisciplinaryCaseDTO.Remarks,
                                                                        vehiclePersonnelDisciplinaryCaseDTO.FileName,
                                                                        vehiclePersonnelDisciplinaryCaseDTO.FileTitle,
                                                                        vehiclePersonnelDisciplinaryCaseDTO.FileDescription,
                                                                        vehiclePersonnelDisciplinaryCaseDTO.FileMIMEType
                                                                    );
                // The service header travels with the entity, as it does on every repository and
                // save call in this class.
                _vehiclePersonnelDisciplinaryCaseRepository.Add(newVehiclePersonnelDisciplinaryCase, serviceHeader);
                // The save's return value is not used here; a failed save can only surface as an
                // exception, which leaves the method before the projection below.
                await scope.SaveChangesAsync(serviceHeader);
                // Projection happens after the save has completed and inside the scope, so the
                // returned DTO is built from the entity rather than echoed from the input DTO.
                return newVehiclePersonnelDisciplinaryCase.ProjectedAs<VehiclePersonnelDisciplinaryCaseDTO>();
            }
        }

        /// <summary>
        /// Updates a VehiclePersonnelDisciplinaryCase on the repository.
        /// </summary>
        public async Task<bool> UpdateVehiclePersonnelDisciplinaryCaseAsync(VehiclePersonnelDisciplinaryCaseDTO vehiclePersonnelDisciplinaryCaseDTO,
                                                                            ServiceHeader serviceHeader)
        {
            // Same validation gate as the add path, again ahead of any scope, so invalid input
            // throws instead of returning false.
            vehiclePersonnelDisciplinaryCaseDTO.ValidateAll();
            if (vehiclePersonnelDisciplinaryCaseDTO.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, vehiclePersonnelDisciplinaryCaseDTO.ErrorMessages));

            using (var scope = _dbContextScopeFactory.Create())
            {
                // The record to change is looked up by the DTO's Id inside the same writable scope
                // that will save it.
                var existingVehiclePersonnelDisciplinaryCase = await _vehiclePersonnelDisciplinaryCaseRepository.GetAsync(vehiclePersonnelDisciplinaryCaseDTO.Id, serviceHeader);
                // An unknown Id skips the factory, the merge and the save and falls through to
                // return false, so a missing record is reported differently from a validation
                // failure, which throws.
                if (existingVehiclePersonnelDisciplinaryCase != null)
                {
                    // A separate entity is built from the incoming DTO with the same field list as
                    // the add path; a field added to one factory call has to be added to the
                    // other, or inserts and updates will carry different data.
                    var updateVehiclePersonnelDisciplinaryCase = VehiclePersonnelDisciplinaryCaseFactory.CreateVehiclePersonnelDisciplinaryCase
                                                                            (
                                                                                vehiclePersonnelDisciplinaryCaseDTO.VehiclePersonnelId,
                                                                                vehiclePersonnelDisciplinaryCaseDTO.IncidentDate,
                                                                                vehiclePersonnelDisciplinaryCaseDTO.Description,
                                                                                vehiclePersonnelDisciplinaryCaseDTO.Court,
                                                                                vehiclePersonnelDisciplinaryCaseDTO.CourtDate,
                                                                                vehiclePersonnelDisciplinaryCaseDTO.CashBail,
                                                                                vehiclePersonnelDisciplinaryCaseDTO.SentForRefunds,
                    vehiclePersonnelDisciplinaryCaseDTO.Refunded,
                                                                                vehiclePersonnelDisciplinaryCaseDTO.Orders,
                                                                                vehiclePersonnelDisciplinaryCaseDTO.FinalOrders,
                                                                                vehiclePersonnelDisciplinaryCaseDTO.Remarks,
                                                                                vehiclePersonnelDisciplinaryCaseDTO.FileName,
                                                                                vehiclePersonnelDisciplinaryCaseDTO.FileTitle,
                                                                                vehiclePersonnelDisciplinaryCaseDTO.FileDescription,
                                                                                vehiclePersonnelDisciplinaryCaseDTO.FileMIMEType
                                                                           );
                    // The loaded entity and the newly built one are handed to Merge together, and
                    // the scope then saves the result.
                    _vehiclePersonnelDisciplinaryCaseRepository.Merge(existingVehiclePersonnelDisciplinaryCase, updateVehiclePersonnelDisciplinaryCase, serviceHeader);
                    // Any non-negative value from the save yields true, zero included, so an
                    // update that writes no changes still reports success.
                    return await scope.SaveChangesAsync(serviceHeader) >= 0;
                }
                return false;
            }
        }

        /// <summary>
        /// Loads every record in a read-only scope. When the repository returns null or an empty
        /// sequence the method returns null rather than an empty list, so callers must check for
        /// null before iterating.
        /// </summary>
        public async Task<List<VehiclePersonnelDisciplinaryCaseDTO>> FindVehiclePersonnelDisciplinaryCasesAsync(ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var repoResult = await _vehiclePersonnelDisciplinaryCaseRepository.GetAllAsync(serviceHeader);
                // The null check comes first so that Any is never called on a null result; the &&
                // short-circuits.
                if (repoResult != null && repoResult.Any())
                {
                    return repoResult.ProjectedAsCollection<VehiclePersonnelDisciplinaryCaseDTO>();
                }
                return null;
            }
        }

        public async Task<PageCollectionInfo<VehiclePersonnelDisciplinaryCaseDTO>> FindVehiclePersonnelDisciplinaryCasesAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            // A fresh list on each call holds the single ordering key; every paged overload in
            // this class passes the same key with orderByDirection true, so their pages are sorted
            // alike.
            var sequentialOrders = new List<string>() { "SequentialId" };

            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                // DefaultSpec supplies the filter for the unfiltered listing; the text overloads
                // below replace only this step.
                var filterSpec = VehiclePersonnelDisciplinaryCaseSpecifications.DefaultSpec();
                var repoResult = await _vehiclePersonnelDisciplinaryCaseRepository.AllMatchingPagedAsync(
                                                                                                        specification: filterSpec,
                                                                                                        pageIndex: pageIndex,
                                                                                                        pageSize: pageSize,
                                                                                                        sequentialOrders: sequentialOrders,
                                                                                                        orderByDirection: true,
                                                                                                        serviceHeader: serviceHeader
                                                                                                    );
                // Only a null repository result yields null; a page with no items still comes back
                // as a PageCollectionInfo with the repository's count.
                if (repoResult != null)
                {
                    // Only the returned page is projected into DTOs, while ItemsCount is copied
                    // unchanged from the repository result.
                    var pQuery = repoResult.PageCollection.ProjectedAsCollection<VehiclePersonnelDisciplinaryCaseDTO>();
                    var pCount = repoResult.ItemsCount;
                    var pagedResult = new PageCollectionInfo<VehiclePersonnelDisciplinaryCaseDTO>()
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
        /// Same paging, ordering and null handling as the overload above, but filtered by
        /// FullText(text); the text is passed through with no null or empty check in this method.
        /// </summary>
        public async Task<PageCollectionInfo<VehiclePersonnelDisciplinaryCaseDTO>> FindVehiclePersonnelDisciplinaryCasesAsync(string text,
                                                                                                                               int pageIndex,
                                                                                                                               int pageSize,
                                                                                                                               ServiceHeader serviceHeader)
        {
            var sequentialOrders = new List<string>() { "SequentialId" };

            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var filterSpec = VehiclePersonnelDisciplinaryCaseSpecifications.FullText(text);
                var repoResult = await _vehiclePersonnelDisciplinaryCaseRepository.AllMatchingPagedAsync(
                                                                                                        specification: filterSpec,
                                                                                                        pageIndex: pageIndex,
                                                                                                        pageSize: pageSize,
                                                                                                        sequentialOrders: sequentialOrders,
                                                                                                        orderByDirection: true,
                                                                                                        serviceHeader: serviceHeader
                                                                                                    );
                if (repoResult != null)
                {
                    var pQuery = repoResult.PageCollection.ProjectedAsCollection<VehiclePersonnelDisciplinaryCaseDTO>();
                    var pCount = repoResult.ItemsCount;
                    var pagedResult = new PageCollectionInfo<VehiclePersonnelDisciplinaryCaseDTO>()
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
        /// Builds its filter from two specifications, WithVehiclePersonnelId for the given
        /// personnel and FullText for the text, joined with the &amp; operator before paging.
        /// </summary>
        public async Task<PageCollectionInfo<VehiclePersonnelDisciplinaryCaseDTO>> FindVehiclePersonnelDisciplinaryCasesAsync(Guid vehiclePersonnelId,
                                                                                                                               string text,
                                                                                                                               int pageIndex,
                                                                                                                               int pageSize,
                                                                                                                               ServiceHeader serviceHeader)
        {
            var sequentialOrders = new List<string>() { "SequentialId" };

            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                // The combined specification is the only difference from the text-only overload;
                // paging, ordering and projection are unchanged.
                var filterSpec = VehiclePersonnelDisciplinaryCaseSpecifications.WithVehiclePersonnelId(vehiclePersonnelId) & VehiclePersonnelDisciplinaryCaseSpecifications.FullText(text);
                var repoResult = await _vehiclePersonnelDisciplinaryCaseRepository.AllMatchingPagedAsync(
                                                                                                        specification: filterSpec,
                                                                                                        pageIndex: pageIndex,
                                                                                                        pageSize: pageSize,
                                                                                                        sequentialOrders: sequentialOrders,
                                                                                                        orderByDirection: true,
                                                                                                        serviceHeader: serviceHeader
                                                                                                    );
                if (repoResult != null)
                {
                    var pQuery = repoResult.PageCollection.ProjectedAsCollection<VehiclePersonnelDisciplinaryCaseDTO>();
                    var pCount = repoResult.ItemsCount;
                    var pagedResult = new PageCollectionInfo<VehiclePersonnelDisciplinaryCaseDTO>()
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
        /// Loads one record by Id in a read-only scope and returns null when none exists, whereas
        /// update reports a missing Id with false.
        /// </summary>
        public async Task<VehiclePersonnelDisciplinaryCaseDTO> FindVehiclePersonnelDisciplinaryCaseAsync(Guid vehiclePersonnelDisciplinaryCaseId, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var repoResult = await _vehiclePersonnelDisciplinaryCaseRepository.GetAsync(vehiclePersonnelDisciplinaryCaseId, serviceHeader);
                if (repoResult != null)
                {
                    return repoResult.ProjectedAs<VehiclePersonnelDisciplinaryCaseDTO>();
                }
                return null;
            }
        }
        #endregion
    }
}
