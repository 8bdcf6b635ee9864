/*
 * Manages vehicle personnel records, each built from a customer id, a vehicle id, a type and badge
 * details. Writes follow the same pattern as the fleet product service: validate the DTO, build an
 * entity through VehiclePersonnelFactory, then add or merge it and save inside a writable scope.
 * In addition, both add and update refuse a CustomerId that another personnel record already
 * holds. Update also keeps the stored SerialNumber and BadgeImageId instead of taking them from
 * the DTO. Reads use read-only scopes and return null when nothing is found.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.VehicleFleetModule;
using Application.Seedwork;
using Domain.MainBoundedContext.VehicleFleetModule.Aggregates.VehiclePersonnelAgg;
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
    public class VehiclePersonnelAppService : IVehiclePersonnelAppService
    {
        /// <summary>
        /// Supplies the scopes each method opens; only add and update save through the scope they
        /// create.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<VehiclePersonnel> _vehiclePersonnelRepository;

        public VehiclePersonnelAppService(
        IDbContextScopeFactory dbContextScopeFactory,
        IRepository<VehiclePersonnel> vehiclePersonnelRepository)
        {
            // A null dependency fails here at construction; the exception names the missing
            // parameter.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (vehiclePersonnelRepository == null)
                throw new ArgumentNullException("vehiclePersonnelRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _vehiclePersonnelRepository = vehiclePersonnelRepository;
        }

        public async Task<VehiclePersonnelDTO> AddNewVehiclePersonnelAsync(VehiclePersonnelDTO vehiclePersonnelDTO, ServiceHeader serviceHeader)
        {
            // Validation errors are joined with newlines into one InvalidOperationException before
            // any scope is opened.
            vehiclePersonnelDTO.ValidateAll();

            if (vehiclePersonnelDTO.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, vehiclePersonnelDTO.ErrorMessages));

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                // Uniqueness rule: if any record already has this CustomerId, the add is rejected
                // with an ArgumentException naming the DTO's FullName. The check runs before the
                // entity is created.
                ISpecification<VehiclePersonnel> spec = VehiclePersonnelSpecifications.VehiclePersonnelWithCustomerId(vehiclePersonnelDTO.CustomerId);
                if (_vehiclePersonnelRepository.AllMatchingCount(spec, serviceHeader) > 0) {
                    throw new ArgumentException($"Customer '{vehiclePersonnelDTO.FullName}' is already linked");
                }

                VehiclePersonnel vehiclePersonnel = VehiclePersonnelFactory.CreateVehiclePersonnel(
                    vehiclePersonnelDTO.CustomerId, vehiclePersonnelDTO.VehicleId, vehiclePersonnelDTO.Type,
                    vehiclePersonnelDTO.BadgeNumber, vehiclePersonnelDTO.BadgeExpiryDate);

                // On add, the badge image id does not come from the DTO; every new record gets a
                // freshly generated sequential Guid.
                vehiclePersonnel.BadgeImageId = IdentityGenerator.NewSequentialGuid();

                // The lock state is set in both branches, so it always mirrors IsLocked.
                if (vehiclePersonnelDTO.IsLocked) 
                {
                    vehiclePersonnel.Lock();
                } else {
                    vehiclePersonnel.UnLock();
                }

                // The add and the save share one scope and both complete before it is disposed;
                // the returned DTO is projected from the saved entity.
                _vehiclePersonnelRepository.Add(vehiclePersonnel, serviceHeader);
                await dbContextScope.SaveChangesAsync(serviceHeader);

                return vehiclePersonnel.ProjectedAs<VehiclePersonnelDTO>();
            }
        }

        /// <summary>
        /// Returns false when no record has the DTO's Id; validation and duplicate-customer
        /// failures throw instead.
        /// </summary>
        public async Task<bool> UpdateVehiclePersonnelAsync(VehiclePersonnelDTO vehiclePersonnelDTO, ServiceHeader serviceHeader)
        {
            vehiclePersonnelDTO.ValidateAll();

            if (vehiclePersonnelDTO.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, vehiclePersonnelDTO.ErrorMessages));

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                VehiclePersonnel persisted = await _vehiclePersonnelRepository.GetAsync(vehiclePersonnelDTO.Id, serviceHeader);

                if (persisted != null) 
                {
                    // The duplicate check must not count the record being updated. All records
                    // with the new CustomerId are loaded and the one with the persisted Id is
                    // dropped. Example: if only this record has the customer, the list becomes
                    // empty and the update goes on; if another record also has it, one entry
                    // remains and ArgumentException is thrown.
                    ISpecification<VehiclePersonnel> spec = VehiclePersonnelSpecifications.VehiclePersonnelWithCustomerId(vehiclePersonnelDTO.CustomerId);
                    List<VehiclePersonnel> vehiclePersonnels = await _vehiclePersonnelRepository.AllMatchingAsync(spec, serviceHeader);

                    if (vehiclePersonnels != null && vehiclePersonnels.Any())
                    {
                        vehiclePersonnels.RemoveAll(x => x.Id == persisted.Id);
                        if (vehiclePersonnels.Any())
                        {
                            throw new ArgumentException($"Customer '{vehiclePersonnelDTO.FullName}' is already linked");
                        }
                    }

                    // Like add, the entity is built from DTO values only; the stored entity is not
                    // changed directly here.
                    VehiclePersonnel vehiclePersonnel = VehiclePersonnelFactory.CreateVehiclePersonnel(
                        vehiclePersonnelDTO.CustomerId, vehiclePersonnelDTO.VehicleId, vehiclePersonnelDTO.Type,
                        vehiclePersonnelDTO.BadgeNumber, vehiclePersonnelDTO.BadgeExpiryDate);

                    // SerialNumber and BadgeImageId are not factory inputs, so they are copied
                    // from the stored record. A stored null BadgeImageId is replaced with a new
                    // sequential Guid, so it is set after any successful update.
                    vehiclePersonnel.SerialNumber = persisted.SerialNumber;
                    vehiclePersonnel.BadgeImageId = persisted.BadgeImageId ?? IdentityGenerator.NewSequentialGuid();

                    if (vehiclePersonnelDTO.IsLocked) 
                    {
                        vehiclePersonnel.Lock();
                    } else {
                        vehiclePersonnel.UnLock();
                    }

                    // The built entity is merged into the loaded one; a zero or positive save
                    // count returns true.
                    _vehiclePersonnelRepository.Merge(persisted, vehiclePersonnel, serviceHeader);
                    return (await dbContextScope.SaveChangesAsync(serviceHeader)) >= 0;
                }

                return false;
            }
        }

        /// <summary>
        /// A null or empty result gives null, not an empty list.
        /// </summary>
        public async Task<List<VehiclePersonnelDTO>> FindVehiclePersonnelsAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                List<VehiclePersonnel> vehiclePersonnels = await _vehiclePersonnelRepository.GetAllAsync(serviceHeader);

                if (vehiclePersonnels != null && vehiclePersonnels.Any())
                {
                    return vehiclePersonnels.ProjectedAsCollection<VehiclePersonnelDTO>();
                }

                return null;
            }
        }

        /// <summary>
        /// Ordered by SequentialId; a null repository result gives null, otherwise ItemsCount is
        /// copied unchanged next to the projected page.
        /// </summary>
        public async Task<PageCollectionInfo<VehiclePersonnelDTO>> FindVehiclePersonnelsAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<VehiclePersonnel> spec = VehiclePersonnelSpecifications.DefaultSpec();

                var orderBy = new List<string>() { "SequentialId" };

                var itemsCollection = await _vehiclePersonnelRepository.AllMatchingPagedAsync(spec, pageIndex, pageSize, orderBy,
                    true, serviceHeader);

                if (itemsCollection != null)
                {
                    List<VehiclePersonnelDTO> vehiclePersonnelsDTO = itemsCollection.PageCollection.ProjectedAsCollection<VehiclePersonnelDTO>();
                    int itemsCount = itemsCollection.ItemsCount;

                    return new PageCollectionInfo<VehiclePersonnelDTO>()
                    {
                        PageCollection = vehiclePersonnelsDTO,
                        ItemsCount = itemsCount
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Same paging as above, but filtered through VehiclePersonnelFullText(text).
        /// </summary>
        public async Task<PageCollectionInfo<VehiclePersonnelDTO>> FindVehiclePersonnelsAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<VehiclePersonnel> spec = VehiclePersonnelSpecifications.VehiclePersonnelFullText(text);
                var orderBy = new List<string>() { "SequentialId" };

                var itemsCollection = await _vehiclePersonnelRepository.AllMatchingPagedAsync(spec, pageIndex, pageSize, orderBy,
                    true, serviceHeader);

                if (itemsCollection != null)
                {
                    List<VehiclePersonnelDTO> vehiclePersonnelsDTO = itemsCollection.PageCollection.ProjectedAsCollection<VehiclePersonnelDTO>();
                    int itemsCount = itemsCollection.ItemsCount;

                    return new PageCollectionInfo<VehiclePersonnelDTO>()
                    {
                        PageCollection = vehiclePersonnelsDTO,
                        ItemsCount = itemsCount
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Returns null when no record has the given id.
        /// </summary>
        public async Task<VehiclePersonnelDTO> FindVehiclePersonnelAsync(Guid vehiclePersonnelId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                VehiclePersonnel vehiclePersonnel = await _vehiclePersonnelRepository.GetAsync(vehiclePersonnelId, serviceHeader);

                if (vehiclePersonnel != null)
                {
                    return vehiclePersonnel.ProjectedAs<VehiclePersonnelDTO>();
                }

                return null;
            }
        }

    }
}
