/*
 * Stores and reads point-of-sale agencies and their documents, owners, related outlets and
 * witnesses. DTOs are turned into domain entities through factories, registered with the matching
 * repository, and entities are projected back to DTOs for callers. Each write method opens a
 * writable scope, registers its adds, merges or removes, and makes one save call on that scope at
 * the end. Read methods open read-only scopes and never save. Owners, outlets and witnesses are
 * replaced as whole lists: the agency's stored children are found and removed, then new children
 * built from the incoming list are added, all before that one save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.RegistryModule;
using Domain.MainBoundedContext.RegistryModule.Aggregates.PointOfSaleAgencyAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.PointOfSaleAgencyDocumentAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.PointOfSaleAgencyOwnerAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.PointOfSaleAgencyRelatedOutletAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.PointOfSaleAgencyWitnessAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    /// <summary>
    /// Holds no state beyond its injected dependencies; each public method creates its own scope in
    /// a using block and disposes it before returning.
    /// </summary>
    public class PointOfSaleAgencyAppService : IPointOfSaleAgencyAppService
    {
        /// <summary>
        /// Supplies writable scopes for the add and update methods and read-only scopes for the
        /// find methods; the save that writes pending repository changes is called on the writable
        /// scope, not on a repository.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        /// <summary>
        /// One repository per entity type. The agency repository is also used by the three
        /// child-list updates to load the agency before its children are touched.
        /// </summary>
        private readonly IRepository<PointOfSaleAgency> _pointOfSaleAgencyRepository;
        private readonly IRepository<PointOfSaleAgencyOwner> _pointOfSaleAgencyOwnerRepository;
        private readonly IRepository<PointOfSaleAgencyRelatedOutlet> _pointOfSaleAgencyRelatedOutletRepository;
        private readonly IRepository<PointOfSaleAgencyWitness> _pointOfSaleAgencyWitnessRepository;
        private readonly IRepository<PointOfSaleAgencyDocument> _pointOfSaleAgencyDocumentRepository;

        /// <summary>
        /// Rejects any null dependency at once with ArgumentNullException naming the parameter, so
        /// the methods below use the fields without null checks.
        /// </summary>
        public PointOfSaleAgencyAppService(IDbContextScopeFactory dbContextScopeFactory,
                                       IRepository<PointOfSaleAgency> pointOfSaleAgencyRepository,
                                       IRepository<PointOfSaleAgencyOwner> pointOfSaleAgencyOwnerRepository,
                                       IRepository<PointOfSaleAgencyRelatedOutlet> pointOfSaleAgencyRelatedOutletRepository,
                                       IRepository<PointOfSaleAgencyWitness> pointOfSaleAgencyWitnessRepository,
                                       IRepository<PointOfSaleAgencyDocument> pointOfSaleAgencyDocumentRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (pointOfSaleAgencyRepository == null)
                throw new ArgumentNullException("pointOfSaleAgencyRepository");

            if (pointOfSaleAgencyOwnerRepository == null)
                throw new ArgumentNullException("pointOfSaleAgencyOwnerRepository");

            if (pointOfSaleAgencyRelatedOutletRepository == null)
                throw new ArgumentNullException("pointOfSaleAgencyRelatedOutletRepository");

            if (pointOfSaleAgencyWitnessRepository == null)
                throw new ArgumentNullException("pointOfSaleAgencyWitnessRepository");

            if (pointOfSaleAgencyDocumentRepository == null)
                throw new ArgumentNullException("pointOfSaleAgencyDocumentRepository");

            this._dbContextScopeFactory = dbContextScopeFactory;
            this._pointOfSaleAgencyRepository = pointOfSaleAgencyRepository;
            this._pointOfSaleAgencyOwnerRepository = pointOfSaleAgencyOwnerRepository;
            this._pointOfSaleAgencyRelatedOutletRepository = pointOfSaleAgencyRelatedOutletRepository;
            this._pointOfSaleAgencyWitnessRepository = pointOfSaleAgencyWitnessRepository;
            this._pointOfSaleAgencyDocumentRepository = pointOfSaleAgencyDocumentRepository;
        }

        /// <summary>
        /// Returns null for a null DTO without opening a scope. Otherwise it builds an Address from
        /// the DTO's flat address fields, passes it with the other fields to the factory, registers
        /// the new entity and saves. The projected DTO is returned only when the save count is
        /// above zero, otherwise null, so callers must treat null as "not created".
        /// </summary>
        public async Task<PointOfSaleAgencyDTO> AddNewPointOfSaleAgencyAsync(PointOfSaleAgencyDTO pointOfSaleAgencyDTO, ServiceHeader serviceHeader)
        {
            if (pointOfSaleAgencyDTO == null)
            {
                return null;
            }

            using (var scope = this._dbContextScopeFactory.Create())
            {
                // The DTO carries the address as separate fields; they are regrouped here in
                // constructor order: two address lines, street, postal code, city, email,
                // landline, mobile.
                var agencyAddress = new Address(pointOfSaleAgencyDTO.AddressAddressLine1,
                                                    pointOfSaleAgencyDTO.AddressAddressLine2,
                                                    pointOfSaleAgencyDTO.AddressStreet,
                                                    pointOfSaleAgencyDTO.AddressPostalCode, pointOfSaleAgencyDTO.AddressCity,
                                                    pointOfSaleAgencyDTO.AddressEmail, pointOfSaleAgencyDTO.AddressLandLine,
                                                    pointOfSaleAgencyDTO.AddressMobileLine);

                // The DTO's Id is not passed to the factory, so any Id the caller set is not used
                // for the new agency; callers should read the identifier from the returned DTO.
                var pointOfSaleAgency = PointOfSaleAgencyFactory.CreatePointOfSaleAgency(pointOfSaleAgencyDTO.CustomerId,
                                                                                        pointOfSaleAgencyDTO.FloatCustomerAccountId,
                                                                                        pointOfSaleAgencyDTO.CommissionCustomerAccountId,
                                                                                        pointOfSaleAgencyDTO.Description,
                                                                                        pointOfSaleAgencyDTO.CommercialActivity,
                                                                                        pointOfSaleAgencyDTO.RegistrationDate,
                                                                                        agencyAddress,
                                                                                        pointOfSaleAgencyDTO.PersonalIdentificationNumber);

                this._pointOfSaleAgencyRepository.Add(pointOfSaleAgency, serviceHeader);

                // The projection runs after the awaited save and inside the scope. A save count of
                // zero yields null even though the entity was registered with the repository.
                return (await scope.SaveChangesAsync(serviceHeader)) > 0 ? pointOfSaleAgency.ProjectedAs<PointOfSaleAgencyDTO>() : null;
            }
        }

        /// <summary>
        /// Same shape as the agency add: null DTO gives null, and the result is non-null only when
        /// the save count is above zero. The link to the agency is only the PointOfSaleAgencyId
        /// passed to the factory; the agency is not loaded first.
        /// </summary>
        public async Task<PointOfSaleAgencyDocumentDTO> AddNewPointOfSaleAgencyDocumentAsync(PointOfSaleAgencyDocumentDTO pointOfSaleAgencyDocumentDTO, ServiceHeader serviceHeader)
        {
            if (pointOfSaleAgencyDocumentDTO == null)
            {
                return null;
            }

            using (var scope = this._dbContextScopeFactory.Create())
            {
                var agencyDocument = PointOfSaleAgencyDocumentFactory.CreatePointOfSaleAgencyDocument(pointOfSaleAgencyDocumentDTO.PointOfSaleAgencyId,
                                                                                        pointOfSaleAgencyDocumentDTO.FileName,
                                                                                        pointOfSaleAgencyDocumentDTO.FileTitle,
                                                                                        pointOfSaleAgencyDocumentDTO.FileDescription,
                                                                                        pointOfSaleAgencyDocumentDTO.FileMIMEType,
                                                                                        pointOfSaleAgencyDocumentDTO.DocumentReference);

                this._pointOfSaleAgencyDocumentRepository.Add(agencyDocument, serviceHeader);

                return (await scope.SaveChangesAsync(serviceHeader)) > 0 ? agencyDocument.ProjectedAs<PointOfSaleAgencyDocumentDTO>() : null;
            }
        }

        /// <summary>
        /// Returns one page of agencies matching a full-text specification built from text and the
        /// integer filter. pageIndex and pageSize are passed to the repository unchanged, so their
        /// base and bounds follow its rules. ItemsCount is copied from the repository result as it
        /// stands.
        /// </summary>
        public async Task<PageCollectionInfo<PointOfSaleAgencyDTO>> FindPointOfSaleAgenciesAsync(string text,
                                                                                                int pointOfSaleAgencyFilter,
                                                                                                int pageIndex,
                                                                                                int pageSize,
                                                                                                ServiceHeader serviceHeader)
        {
            // The scope is not kept in a variable because nothing is saved; the using block only
            // keeps it open while the query and the projection run.
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var specification = PointOfSaleAgencySpecifications.FullText(text, pointOfSaleAgencyFilter);
                // The sort key is a property name given as a string, so renaming SequentialId on
                // the entity is not caught at compile time.
                List<String> propertiesOrder = new List<string> { "SequentialId" };

                var agenciesPageResult = await this._pointOfSaleAgencyRepository.AllMatchingPagedAsync(specification, pageIndex, pageSize, propertiesOrder, true, serviceHeader);

                // A null page result is passed on as null rather than as an empty page, so callers
                // must check for null.
                if (agenciesPageResult != null)
                {
                    var agencies = agenciesPageResult.PageCollection.ProjectedAsCollection<PointOfSaleAgencyDTO>();
                    var itemsCount = agenciesPageResult.ItemsCount;

                    return new PageCollectionInfo<PointOfSaleAgencyDTO>()
                    {
                        PageCollection = agencies,
                        ItemsCount = itemsCount
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Loads one document by key inside a read-only scope and projects it; an unknown id yields
        /// null.
        /// </summary>
        public async Task<PointOfSaleAgencyDocumentDTO> FindPointOfSaleAgencyDocumentAsync(Guid pointOfSaleAgencyDocumentId, ServiceHeader serviceHeader)
        {
            using (var scope = this._dbContextScopeFactory.CreateReadOnly())
            {
                PointOfSaleAgencyDocument agencyDocument = await this._pointOfSaleAgencyDocumentRepository.GetAsync(pointOfSaleAgencyDocumentId, serviceHeader);

                if (agencyDocument != null)
                {
                    return agencyDocument.ProjectedAs<PointOfSaleAgencyDocumentDTO>();
                }

                return null;
            }
        }

        /// <summary>
        /// Loads one agency by key inside a read-only scope and projects it; an unknown id yields
        /// null.
        /// </summary>
        public async Task<PointOfSaleAgencyDTO> FindPointOfSaleAgencyAsync(Guid pointOfSaleAgencyId, ServiceHeader serviceHeader)
        {
            using (var scope = this._dbContextScopeFactory.CreateReadOnly())
            {
                PointOfSaleAgency agency = await this._pointOfSaleAgencyRepository.GetAsync(pointOfSaleAgencyId, serviceHeader);

                if (agency != null)
                {
                    return agency.ProjectedAs<PointOfSaleAgencyDTO>();
                }

                return null;
            }
        }

        /// <summary>
        /// Same paging and ordering as the agency search, but the text and filter go to the
        /// document specification and the page is projected to document DTOs; a null page result
        /// again gives null.
        /// </summary>
        public async Task<PageCollectionInfo<PointOfSaleAgencyDocumentDTO>> FindPointOfSaleAgencyDocumentsAsync(string text, int pointOfSaleAgencyFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var specification = PointOfSaleAgencyDocumentSpecifications.FullText(text, pointOfSaleAgencyFilter);
                List<String> propertiesOrder = new List<string> { "SequentialId" };

                var agencyDocumentsPageResult = await this._pointOfSaleAgencyDocumentRepository.AllMatchingPagedAsync(specification, pageIndex, pageSize, propertiesOrder, true, serviceHeader);

                if (agencyDocumentsPageResult != null)
                {
                    var agencyDocuments = agencyDocumentsPageResult.PageCollection.ProjectedAsCollection<PointOfSaleAgencyDocumentDTO>();
                    var itemsCount = agencyDocumentsPageResult.ItemsCount;

                    return new PageCollectionInfo<PointOfSaleAgencyDocumentDTO>()
                    {
                        PageCollection = agencyDocuments,
                        ItemsCount = itemsCount
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Returns the agency's owners as DTOs. When the repository returns null or no matches, the
        /// result is null, not an empty list. The owner update below checks for both null and
        /// emptiness before it deletes.
        /// </summary>
        public async Task<List<PointOfSaleAgencyOwnerDTO>> FindPointOfSaleAgencyOwnersAsync(Guid pointOfSaleAgencyId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = PointOfSaleAgencyOwnerSpecifications.WithPointOfSaleAgencyId(pointOfSaleAgencyId);
                var listOfPointOfSaleAgencyOwner = await this._pointOfSaleAgencyOwnerRepository.AllMatchingAsync(spec, serviceHeader);

                // For example, 0 matching owners gives null and 2 matching owners give a list of 2
                // DTOs.
                return listOfPointOfSaleAgencyOwner != null && listOfPointOfSaleAgencyOwner.Any() ? listOfPointOfSaleAgencyOwner.ProjectedAsCollection<PointOfSaleAgencyOwnerDTO>() : null;
            }
        }

        /// <summary>
        /// Same contract as the owner lookup: the agency's related outlets as DTOs, or null when
        /// there are none.
        /// </summary>
        public async Task<List<PointOfSaleAgencyRelatedOutletDTO>> FindPointOfSaleAgencyRelatedOutletsAsync(Guid pointOfSaleAgencyId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = PointOfSaleAgencyRelatedOutletSpecifications.WithPointOfSaleAgencyId(pointOfSaleAgencyId);
                var listOfPointOfSaleAgencyRelatedOutlet = await this._pointOfSaleAgencyRelatedOutletRepository.AllMatchingAsync(spec, serviceHeader);

                return listOfPointOfSaleAgencyRelatedOutlet != null && listOfPointOfSaleAgencyRelatedOutlet.Any() ? listOfPointOfSaleAgencyRelatedOutlet.ProjectedAsCollection<PointOfSaleAgencyRelatedOutletDTO>() : null;
            }
        }

        /// <summary>
        /// Same contract as the owner lookup: the agency's witnesses as DTOs, or null when there
        /// are none.
        /// </summary>
        public async Task<List<PointOfSaleAgencyWitnessDTO>> FindPointOfSaleAgencyWitnessesAsync(Guid pointOfSaleAgencyId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = PointOfSaleAgencyWitnessSpecifications.WithPointOfSaleAgencyId(pointOfSaleAgencyId);
                var listOfPointOfSaleAgencyWitness = await this._pointOfSaleAgencyWitnessRepository.AllMatchingAsync(spec, serviceHeader);

                return listOfPointOfSaleAgencyWitness != null && listOfPointOfSaleAgencyWitness.Any() ? listOfPointOfSaleAgencyWitness.ProjectedAsCollection<PointOfSaleAgencyWitnessDTO>() : null;
            }
        }

        /// <summary>
        /// Loads the stored agency by the DTO's Id and builds a second entity from the DTO exactly
        /// as the add path does. Both are handed to the repository's Merge, then the scope is saved
        /// synchronously. An Id with no stored agency returns false without saving.
        /// </summary>
        public async Task<bool> UpdatePointOfSaleAgencyAsync(PointOfSaleAgencyDTO pointOfSaleAgencyDTO, ServiceHeader serviceHeader)
        {
            using (var scope = this._dbContextScopeFactory.Create())
            {
                var persisted = await this._pointOfSaleAgencyRepository.GetAsync(pointOfSaleAgencyDTO.Id, serviceHeader);

                if (persisted != null)
                {
                    var agencyAddress = new Address(pointOfSaleAgencyDTO.AddressAddressLine1,
                                                    pointOfSaleAgencyDTO.AddressAddressLine2,
                                                    pointOfSaleAgencyDTO.AddressStreet,
                                                    pointOfSaleAgencyDTO.AddressPostalCode, pointOfSaleAgencyDTO.AddressCity,
                                                    pointOfSaleAgencyDTO.AddressEmail, pointOfSaleAgencyDTO.AddressLandLine,
                                                    pointOfSaleAgencyDTO.AddressMobileLine);

                    // This entity only carries the new values. It is never added to the
                    // repository, only passed to Merge together with the stored one.
                    var updated = PointOfSaleAgencyFactory.CreatePointOfSaleAgency(pointOfSaleAgencyDTO.CustomerId,
                                                                            pointOfSaleAgencyDTO.FloatCustomerAccountId,
                                                                            pointOfSaleAgencyDTO.CommissionCustomerAccountId,
                                                                            pointOfSaleAgencyDTO.Description,
                                                                            pointOfSaleAgencyDTO.CommercialActivity,
                                                                            pointOfSaleAgencyDTO.RegistrationDate,
                                                                            agencyAddress,
                                                                            pointOfSaleAgencyDTO.PersonalIdentificationNumber);

                    this._pointOfSaleAgencyRepository.Merge(persisted, updated, serviceHeader);

                    // The test is >= 0, so a save count of zero still returns true. The add
                    // methods and the document update need a count above zero.
                    return (scope.SaveChanges(serviceHeader)) >= 0;
                }

                return false;
            }
        }

        /// <summary>
        /// A null DTO returns false before any scope is opened. When the document is found, an
        /// entity built from the DTO is merged into it. The save runs whether or not a document was
        /// found.
        /// </summary>
        public async Task<bool> UpdatePointOfSaleAgencyDocumentAsync(PointOfSaleAgencyDocumentDTO pointOfSaleAgencyDocumentDTO, ServiceHeader serviceHeader)
        {
            if (pointOfSaleAgencyDocumentDTO == null)
            {
                return false;
            }

            using (var scope = this._dbContextScopeFactory.Create())
            {
                var persisted = await this._pointOfSaleAgencyDocumentRepository.GetAsync(pointOfSaleAgencyDocumentDTO.Id, serviceHeader);

                if (persisted != null)
                {
                    var updated = PointOfSaleAgencyDocumentFactory.CreatePointOfSaleAgencyDocument(pointOfSaleAgencyDocumentDTO.PointOfSaleAgencyId,
                                                                                                    pointOfSaleAgencyDocumentDTO.FileName,
                                                                                                    pointOfSaleAgencyDocumentDTO.FileTitle,
                                                                                                    pointOfSaleAgencyDocumentDTO.FileDescription,
                                                                                                    pointOfSaleAgencyDocumentDTO.FileMIMEType,
                                                                                                    pointOfSaleAgencyDocumentDTO.DocumentReference);

                    this._pointOfSaleAgencyDocumentRepository.Merge(persisted, updated, serviceHeader);
                }

                // Success here needs a save count above zero, so a count of 0 returns false,
                // including when no document matched the Id.
                return await scope.SaveChangesAsync(serviceHeader) > 0;
            }
        }

        /// <summary>
        /// Replaces the agency's whole owner list. Every stored owner is removed, one new owner is
        /// created per incoming DTO, and one save at the end applies both. For example, 3 stored
        /// owners and 2 DTOs register 3 removals and 2 additions before the save. Passing null or
        /// an empty list removes all owners and adds none. Incoming DTO Ids are not used; each
        /// addition is a new entity.
        /// </summary>
        public async Task<bool> UpdatePointOfSaleAgencyOwnersAsync(Guid pointOfSaleAgencyId, List<PointOfSaleAgencyOwnerDTO> pointOfSaleAgencyOwnerDTOs, ServiceHeader serviceHeader)
        {
            using (var scope = this._dbContextScopeFactory.Create())
            {
                // When no agency has this id, nothing is registered, but the save below still runs
                // and its >= 0 test can return true, so true does not show that the agency was
                // found.
                var persisted = await this._pointOfSaleAgencyRepository.GetAsync(pointOfSaleAgencyId, serviceHeader);

                if (persisted != null)
                {
                    // Do deletions first
                    var persistedPointOfSaleAgencyOwners = await this.FindPointOfSaleAgencyOwnersAsync(persisted.Id, serviceHeader);
                    // The stored owners come from FindPointOfSaleAgencyOwnersAsync, which opens
                    // its own read-only scope and returns DTOs rather than entities. Its
                    // null-for-none result is why both null and emptiness are checked.
                    if (persistedPointOfSaleAgencyOwners != null && persistedPointOfSaleAgencyOwners.Any())
                    {
                        // Remove takes an entity, so each owner DTO's Id is used to load the
                        // entity again through the owner repository.
                        foreach (var pointOfSaleAgencyOwnerDTO in persistedPointOfSaleAgencyOwners)
                        {
                            // DELETE owner
                            var pointOfSaleAgencyOwner = await this._pointOfSaleAgencyOwnerRepository.GetAsync(pointOfSaleAgencyOwnerDTO.Id, serviceHeader);
                            // An owner that can no longer be loaded by its Id is skipped, so the
                            // rest of the update still goes ahead.
                            if (pointOfSaleAgencyOwner != null)
                            {
                                this._pointOfSaleAgencyOwnerRepository.Remove(pointOfSaleAgencyOwner, serviceHeader);
                            }
                        }
                    }

                    // Do additions then
                    if (pointOfSaleAgencyOwnerDTOs != null && pointOfSaleAgencyOwnerDTOs.Any())
                    {
                        // Every new owner is tied to persisted.Id, so an owner in this list is
                        // always attached to the agency being updated.
                        foreach (var pointOfSaleAgencyOwnerDTO in pointOfSaleAgencyOwnerDTOs)
                        {
                            // Same regrouping of flat address fields into an Address as for the
                            // agency itself.
                            var ownerAddress = new Address(pointOfSaleAgencyOwnerDTO.AddressAddressLine1,
                                                     pointOfSaleAgencyOwnerDTO.AddressAddressLine2,
                                                     pointOfSaleAgencyOwnerDTO.AddressStreet,
                                                     pointOfSaleAgencyOwnerDTO.AddressPostalCode,
                                                     pointOfSaleAgencyOwnerDTO.AddressCity,
                                                     pointOfSaleAgencyOwnerDTO.AddressEmail,
                                                     pointOfSaleAgencyOwnerDTO.AddressLandLine,
                                                     pointOfSaleAgencyOwnerDTO.AddressMobileLine);

                            // ADD owner
                            var pointOfSaleAgencyOwner = PointOfSaleAgencyOwnerFactory.CreatePointOfSaleAgencyOwner(persisted.Id,
                                                                                                                pointOfSaleAgencyOwnerDTO.Salutation,
                                                                                                                pointOfSaleAgencyOwnerDTO.FirstName,
                                                                                                                pointOfSaleAgencyOwnerDTO.LastName,
                                                                                                                pointOfSaleAgencyOwnerDTO.Designation,
                                                                                                                pointOfSaleAgencyOwnerDTO.BirthDate,
                                                                                                                pointOfSaleAgencyOwnerDTO.IdentityCardType,
                                                                                                                pointOfSaleAgencyOwnerDTO.IdentityCardNumber,
                                                                                                                pointOfSaleAgencyOwnerDTO.IdentityCardSerialNumber,
                                                                                                                pointOfSaleAgencyOwnerDTO.Nationality,
                                                                                                                ownerAddress);

                            // Only registered here; these additions and the removals above are
                            // both applied by the single save at the end.
                            this._pointOfSaleAgencyOwnerRepository.Add(pointOfSaleAgencyOwner, serviceHeader);
                        }
                    }
                }

                // A zero count still counts as success. For example, an agency with no stored
                // owners that is given an empty list saves nothing and returns true.
                return await scope.SaveChangesAsync(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Same replace-all pattern as the owner update, for related outlets. Each outlet is built
        /// from a description and an Address only. The same true-on-missing-agency result applies.
        /// </summary>
        public async Task<bool> UpdatePointOfSaleAgencyRelatedOutletsAsync(Guid pointOfSaleAgencyId, List<PointOfSaleAgencyRelatedOutletDTO> pointOfSaleAgencyRelatedOutletDTOs, ServiceHeader serviceHeader)
        {
            using (var scope = this._dbContextScopeFactory.Create())
            {
                var persisted = await this._pointOfSaleAgencyRepository.GetAsync(pointOfSaleAgencyId, serviceHeader);

                if (persisted != null)
                {
                    // Do deletions first
                    var persistedPointOfSaleAgencyRelatedOutlets = await this.FindPointOfSaleAgencyRelatedOutletsAsync(persisted.Id, serviceHeader);
                    // The outlet lookup returns null when there are none, so a null check is
                    // needed before iterating.
                    if (persistedPointOfSaleAgencyRelatedOutlets != null && persistedPointOfSaleAgencyRelatedOutlets.Any())
                    {
                        foreach (var pointOfSaleAgencyRelatedOutletDTO in persistedPointOfSaleAgencyRelatedOutlets)
                        {
                            // DELETE relatedOutlet
                            var pointOfSaleAgencyRelatedOutlet = await this._pointOfSaleAgencyRelatedOutletRepository.GetAsync(pointOfSaleAgencyRelatedOutletDTO.Id, serviceHeader);
                            // An outlet that can no longer be loaded by its Id is skipped rather
                            // than stopping the update.
                            if (pointOfSaleAgencyRelatedOutlet != null)
                            {
                                this._pointOfSaleAgencyRelatedOutletRepository.Remove(pointOfSaleAgencyRelatedOutlet, serviceHeader);
                            }
                        }
                    }

                    // Do additions then
                    if (pointOfSaleAgencyRelatedOutletDTOs != null && pointOfSaleAgencyRelatedOutletDTOs.Any())
                    {
                        // Each incoming DTO becomes a new outlet under persisted.Id; the DTO's own
                        // Id is not used.
                        foreach (var pointOfSaleAgencyRelatedOutletDTO in pointOfSaleAgencyRelatedOutletDTOs)
                        {
                            var relatedOutletAddress = new Address(pointOfSaleAgencyRelatedOutletDTO.AddressAddressLine1,
                                                     pointOfSaleAgencyRelatedOutletDTO.AddressAddressLine2,
                                                     pointOfSaleAgencyRelatedOutletDTO.AddressStreet,
                                                     pointOfSaleAgencyRelatedOutletDTO.AddressPostalCode,
                                                     pointOfSaleAgencyRelatedOutletDTO.AddressCity,
                                                     pointOfSaleAgencyRelatedOutletDTO.AddressEmail,
                                                     pointOfSaleAgencyRelatedOutletDTO.AddressLandLine,
                                                     pointOfSaleAgencyRelatedOutletDTO.AddressMobileLine);

                            // ADD relatedOutlet
                            var pointOfSaleAgencyRelatedOutlet = PointOfSaleAgencyRelatedOutletFactory.CreatePointOfSaleAgencyRelatedOutlet(persisted.Id,
                                                                                                                                        pointOfSaleAgencyRelatedOutletDTO.Description,
                                                                                                                                        relatedOutletAddress);

                            // Registered only; nothing is written until the single save below.
                            this._pointOfSaleAgencyRelatedOutletRepository.Add(pointOfSaleAgencyRelatedOutlet, serviceHeader);
                        }
                    }
                }

                // The >= 0 test returns true even when the save reports zero changes.
                return await scope.SaveChangesAsync(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Same replace-all pattern, for witnesses, which carry no address. The witness factory
        /// takes first name, last name, designation and then salutation. The owner factory takes
        /// salutation first, so match positions carefully when changing either call.
        /// </summary>
        public async Task<bool> UpdatePointOfSaleAgencyWitnessesAsync(Guid pointOfSaleAgencyId, List<PointOfSaleAgencyWitnessDTO> pointOfSaleAgencyWitnessDTOs, ServiceHeader serviceHeader)
        {
            using (var scope = this._dbContextScopeFactory.Create())
            {
                var persisted = await this._pointOfSaleAgencyRepository.GetAsync(pointOfSaleAgencyId, serviceHeader);

                if (persisted != null)
                {
                    // Do deletions first
                    var persistedPointOfSaleAgencyWitnesses = await this.FindPointOfSaleAgencyWitnessesAsync(persisted.Id, serviceHeader);
                    // A null or empty witness lookup means there is nothing to delete.
                    if (persistedPointOfSaleAgencyWitnesses != null && persistedPointOfSaleAgencyWitnesses.Any())
                    {
                        foreach (var pointOfSaleAgencyWitnessDTO in persistedPointOfSaleAgencyWitnesses)
                        {
                            // DELETE relatedWitness
                            var pointOfSaleAgencyWitness = await this._pointOfSaleAgencyWitnessRepository.GetAsync(pointOfSaleAgencyWitnessDTO.Id, serviceHeader);
                            // A witness that can no longer be loaded is skipped, so the additions
                            // below still run.
                            if (pointOfSaleAgencyWitness != null)
                            {
                                this._pointOfSaleAgencyWitnessRepository.Remove(pointOfSaleAgencyWitness, serviceHeader);
                            }
                        }
                    }

                    // Do additions then
                    if (pointOfSaleAgencyWitnessDTOs != null && pointOfSaleAgencyWitnessDTOs.Any())
                    {
                        // Each incoming DTO becomes a new witness linked through persisted.Id; the
                        // DTO's own Id is not used.
                        foreach (var pointOfSaleAgencyWitnessDTO in pointOfSaleAgencyWitnessDTOs)
                        {
                            // ADD relatedWitness
                            var pointOfSaleAgencyWitness = PointOfSaleAgencyWitnessFactory.CreatePointOfSaleAgencyWitness(persisted.Id,
                                                                                                                        pointOfSaleAgencyWitnessDTO.FirstName,
                                                                                                                        pointOfSaleAgencyWitnessDTO.LastName,
                                                                                                                        pointOfSaleAgencyWitnessDTO.Designation,
                                                                                                                        pointOfSaleAgencyWitnessDTO.Salutation);

                            this._pointOfSaleAgencyWitnessRepository.Add(pointOfSaleAgencyWitness, serviceHeader);
                        }
                    }
                }

                // The removals and additions registered above are applied by this one save, and
                // any non-negative count returns true.
                return await scope.SaveChangesAsync(serviceHeader) >= 0;
            }
        }
    }
}
