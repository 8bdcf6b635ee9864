/*
 * Creates, updates and reads emolument types and the commissions and savings products linked to
 * them, mapping domain entities to and from DTOs. Each operation opens a context scope from the
 * factory with JoinExisting, then works through the repositories and ends with one SaveChanges or
 * a projection. The overloads that take commission and savings product lists first save the
 * emolument type and then call the link methods, which replace the whole link set. Activating one
 * emolument type through an update deactivates every other one inside the same scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.EmolumentTypeAgg;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.EmolumentTypeCommissionAgg;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.EmolumentTypeSavingsProductProductAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using LazyCache;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Application.MainBoundedContext.DTO.Extensions;

namespace Application.MainBoundedContext.FrontOfficeModule.Services
{
    /// <summary>
    /// Entry point for emolument type use cases; it has no state of its own beyond the injected
    /// dependencies, so each call stands alone apart from any ambient scope the caller already
    /// opened.
    /// </summary>
    public class EmolumentTypeAppService : IEmolumentTypeAppService
    {
        #region Fields

        /// <summary>
        /// Supplies the unit-of-work scopes that every method opens; read methods ask it for
        /// read-only scopes, write methods for scopes that end in SaveChanges.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<EmolumentType> _emolumentTypeRepository;
        private readonly IRepository<EmolumentTypeCommission> _emolumentTypeCommissionRepository;
        private readonly IRepository<EmolumentTypeSavingsProduct> _emolumentTypeSavingsProductRepository;
        private readonly IAppCache _appCache;

        #endregion

        /// <summary>
        /// Every dependency is required, and a null one fails construction at once with an
        /// ArgumentNullException naming that parameter.
        /// </summary>
        public EmolumentTypeAppService(IDbContextScopeFactory dbContextScopeFactory,
                                       IRepository<EmolumentType> emolumentTypeRepository,
                                       IRepository<EmolumentTypeCommission> emolumentTypeCommissionRepository,
                                       IRepository<EmolumentTypeSavingsProduct> emolumentTypeSavingsProductRepository,
                                       IAppCache appCache)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (emolumentTypeRepository == null)
                throw new ArgumentNullException("emolumentTypeRepository");
            if (emolumentTypeCommissionRepository == null)
                throw new ArgumentNullException("emolumentTypeCommissionRepository");
            if (emolumentTypeSavingsProductRepository == null)
                throw new ArgumentNullException("emolumentTypeSavingsProductRepository");
            if (appCache == null) throw new ArgumentNullException("appCache");

            _dbContextScopeFactory = dbContextScopeFactory;
            _emolumentTypeRepository = emolumentTypeRepository;
            _emolumentTypeCommissionRepository = emolumentTypeCommissionRepository;
            _emolumentTypeSavingsProductRepository = emolumentTypeSavingsProductRepository;
            _appCache = appCache;
        }

        /// <summary>
        /// Returns null without opening a scope when the DTO is missing or has an empty
        /// ChartOfAccountId; otherwise it builds the entity through the factory, sets its lock
        /// state, adds it and saves.
        /// </summary>
        public EmolumentTypeDTO AddNewEmolumentType(EmolumentTypeDTO emolumentTypeDTO, ServiceHeader serviceHeader)
        {
            if (emolumentTypeDTO == null || emolumentTypeDTO.ChartOfAccountId == Guid.Empty) return null;

            EmolumentTypeDTO result;
            using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                var emolumentType = EmolumentTypeFactory.CreateEmolumentType(emolumentTypeDTO.ChartOfAccountId,
                                                                             emolumentTypeDTO.Description,
                                                                             emolumentTypeDTO.TransactionOwnership,
                                                                             emolumentTypeDTO.Amount,
                                                                             emolumentTypeDTO.AutowireMedium,
                                                                             emolumentTypeDTO.Autowire);

                // The lock flag is set explicitly in both directions, so the saved entity follows
                // the DTO whatever state the factory gives it.
                if (emolumentTypeDTO.IsLocked) emolumentType.Lock();
                else emolumentType.UnLock();

                _emolumentTypeRepository.Add(emolumentType, serviceHeader);

                scope.SaveChanges(serviceHeader);

                // The projection is made after SaveChanges and its Id is what the overload below
                // uses to attach commissions and savings products.
                result = emolumentType.ProjectedAs<EmolumentTypeDTO>();
            }

            return result;
        }

        /// <summary>
        /// Links are written only when the add succeeded and the list has items; a null or empty
        /// list just leaves the new emolument type with no links of that kind, and each link list
        /// is saved by its own call.
        /// </summary>
        public EmolumentTypeDTO AddNewEmolumentType(EmolumentTypeDTO emolumentTypeDTO,
                                                    List<CommissionDTO> commissionDTOs,
                                                    List<SavingsProductDTO> savingsProductDTOs,
                                                    ServiceHeader serviceHeader)
        {
            emolumentTypeDTO = AddNewEmolumentType(emolumentTypeDTO, serviceHeader);

            if (emolumentTypeDTO != null && commissionDTOs != null && commissionDTOs.Any())
                UpdateCommissions(emolumentTypeDTO.Id, commissionDTOs, serviceHeader);

            if (emolumentTypeDTO != null && savingsProductDTOs != null && savingsProductDTOs.Any())
                UpdateSavingsProducts(emolumentTypeDTO.Id, savingsProductDTOs, serviceHeader);

            return emolumentTypeDTO;
        }

        /// <summary>
        /// Returns false for a null DTO, an empty Id or ChartOfAccountId, or an Id with no stored
        /// entity; otherwise the loaded entity is merged with a freshly built one that carries the
        /// DTO values and lock state.
        /// </summary>
        public bool UpdateEmolumentType(EmolumentTypeDTO emolumentTypeDTO, ServiceHeader serviceHeader)
        {
            if (emolumentTypeDTO == null || emolumentTypeDTO.Id == Guid.Empty ||
                emolumentTypeDTO.ChartOfAccountId == Guid.Empty) return false;

            using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                var emolumentTypeForUpdate = _emolumentTypeRepository.Get(emolumentTypeDTO.Id, serviceHeader);

                if (emolumentTypeForUpdate == null) return false;

                var updatedEmolumentType = EmolumentTypeFactory.CreateEmolumentType(emolumentTypeDTO.ChartOfAccountId,
                                                                             emolumentTypeDTO.Description,
                                                                             emolumentTypeDTO.TransactionOwnership,
                                                                             emolumentTypeDTO.Amount,
                                                                             emolumentTypeDTO.AutowireMedium,
                                                                             emolumentTypeDTO.Autowire);

                if (emolumentTypeDTO.IsLocked) updatedEmolumentType.Lock();
                else updatedEmolumentType.UnLock();

                _emolumentTypeRepository.Merge(emolumentTypeForUpdate, updatedEmolumentType, serviceHeader);

                //only activate is should be activated
                if (emolumentTypeDTO.IsActive && !emolumentTypeForUpdate.IsActive)
                    ActivateEmolumentType(emolumentTypeForUpdate.Id, serviceHeader);

                // Any non-negative count counts as success, so an update that changes nothing
                // still returns true; failures surface as exceptions from SaveChanges.
                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Link lists are replaced only when the update returned true and the list has items, so an
        /// empty list here keeps the current links, whereas passing an empty list straight to
        /// UpdateCommissions removes them all.
        /// </summary>
        public bool UpdateEmolumentType(EmolumentTypeDTO emolumentTypeDTO,
                                        List<CommissionDTO> commissionDTOs,
                                        List<SavingsProductDTO> savingsProductDTOs,
                                        ServiceHeader serviceHeader)
        {
            var result = UpdateEmolumentType(emolumentTypeDTO, serviceHeader);

            if (result && commissionDTOs != null && commissionDTOs.Any())
                UpdateCommissions(emolumentTypeDTO.Id, commissionDTOs, serviceHeader);

            if (result && savingsProductDTOs != null && savingsProductDTOs.Any())
                UpdateSavingsProducts(emolumentTypeDTO.Id, savingsProductDTOs, serviceHeader);

            return result;
        }

        /// <summary>
        /// Returns null instead of an empty list when the default specification matches nothing or
        /// the repository returns null.
        /// </summary>
        public List<EmolumentTypeDTO> FindEmolumentTypes(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var spec = EmolumentTypeSpecifications.DefaultSpec();
                var result = _emolumentTypeRepository.AllMatching(spec, serviceHeader);

                return result != null && result.Any() ? result.ProjectedAsCollection<EmolumentTypeDTO>() : null;
            }
        }

        /// <summary>
        /// Pages through the default specification sorted on SequentialId, passing pageIndex and
        /// pageSize to the repository unchanged; a null paged result gives null, otherwise the page
        /// is projected and paired with the total ItemsCount.
        /// </summary>
        public PageCollectionInfo<EmolumentTypeDTO> FindEmolumentTypes(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var spec = EmolumentTypeSpecifications.DefaultSpec();
                var sortingProperties = new List<string>() { "SequentialId" };
                var result = _emolumentTypeRepository.AllMatchingPaged(spec, pageIndex, pageSize, sortingProperties, true, serviceHeader);

                if (result == null) return null;

                var data = result.PageCollection.ProjectedAsCollection<EmolumentTypeDTO>();
                var itemsCount = result.ItemsCount;

                var pageCollectionInfo = new PageCollectionInfo<EmolumentTypeDTO> { PageCollection = data, ItemsCount = itemsCount };
                return pageCollectionInfo;
            }
        }

        /// <summary>
        /// Same query as the synchronous paged overload; the await sits inside the using block, so
        /// the read-only scope stays open until the page has been fetched and projected.
        /// </summary>
        public async Task<PageCollectionInfo<EmolumentTypeDTO>> FindEmolumentTypesAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var spec = EmolumentTypeSpecifications.DefaultSpec();
                var sortingProperties = new List<string>() { "SequentialId" };
                var result = await _emolumentTypeRepository.AllMatchingPagedAsync(spec, pageIndex, pageSize, sortingProperties, true, serviceHeader);
                if (result == null) return null;

                var data = result.PageCollection.ProjectedAsCollection<EmolumentTypeDTO>();
                var itemsCount = result.ItemsCount;

                var pageCollectionInfo = new PageCollectionInfo<EmolumentTypeDTO> { PageCollection = data, ItemsCount = itemsCount };
                return pageCollectionInfo;
            }
        }

        /// <summary>
        /// Same paging and sorting as the plain paged overload, but filtered by the full-text
        /// specification built from text.
        /// </summary>
        public PageCollectionInfo<EmolumentTypeDTO> FindEmolumentTypes(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var spec = EmolumentTypeSpecifications.EmolumentTypeFullText(text);
                var sortingProperties = new List<string>() { "SequentialId" };
                var result = _emolumentTypeRepository.AllMatchingPaged(spec, pageIndex, pageSize, sortingProperties, true, serviceHeader);

                if (result == null) return null;

                var data = result.PageCollection.ProjectedAsCollection<EmolumentTypeDTO>();
                var itemsCount = result.ItemsCount;

                var pageCollectionInfo = new PageCollectionInfo<EmolumentTypeDTO> { PageCollection = data, ItemsCount = itemsCount };
                return pageCollectionInfo;
            }
        }

        /// <summary>
        /// An empty id returns null without opening a scope; an id with no stored entity also gives
        /// null.
        /// </summary>
        public EmolumentTypeDTO FindEmolumentType(Guid emolumentTypeId, ServiceHeader serviceHeader)
        {
            if (emolumentTypeId == Guid.Empty) return null;

            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var result = _emolumentTypeRepository.Get(emolumentTypeId, serviceHeader);
                return result != null ? result.ProjectedAs<EmolumentTypeDTO>() : null;
            }
        }

        #region Commissions

        /// <summary>
        /// Reads the link rows for the emolument type, projects them to link DTOs and returns only
        /// their Commission parts; an empty id or a null repository result gives null.
        /// </summary>
        public List<CommissionDTO> FindCommissions(Guid emolumentTypeId, ServiceHeader serviceHeader)
        {
            if (emolumentTypeId == Guid.Empty) return null;

            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var spec = EmolumentTypeCommissionSpecifications.EmolumentTypeCommissionWithEmolumentTypeId(emolumentTypeId);
                var result = _emolumentTypeCommissionRepository.AllMatching(spec, serviceHeader);

                return result?.ProjectedAsCollection<EmolumentTypeCommissionDTO>().Select(p => p.Commission).ToList();
            }
        }

        /// <summary>
        /// Replaces the link set rather than merging it: every existing link is removed, then one
        /// is added per DTO and all of it is saved together. For stored links {A, B} and DTOs {B,
        /// C}, both old rows are removed and B and C are added, leaving {B, C}; an empty list
        /// leaves no links, and a repeated DTO is added twice.
        /// </summary>
        public bool UpdateCommissions(Guid emolumentTypeId, List<CommissionDTO> commissionDTOs, ServiceHeader serviceHeader)
        {
            if (commissionDTOs == null) return false;

            using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                var emolumentType = _emolumentTypeRepository.Get(emolumentTypeId, serviceHeader);
                // A missing emolument type returns false before any link is touched.
                if (emolumentType == null) return false;

                var spec = EmolumentTypeCommissionSpecifications.EmolumentTypeCommissionWithEmolumentTypeId(emolumentTypeId);
                var emolumentTypeCommissions = _emolumentTypeCommissionRepository.AllMatching(spec, serviceHeader);

                // Removal runs only when the query returned a collection; a null result just skips
                // to the adds.
                emolumentTypeCommissions?.ForEach(x => _emolumentTypeCommissionRepository.Remove(x, serviceHeader));

                if (commissionDTOs.Any())
                {
                    foreach (var commissionDTO in commissionDTOs)
                    {
                        // Only the commission DTO's Id is used; its other fields have no effect on
                        // the link.
                        var emolumentCommission = EmolumentTypeCommissionFactory.CreateEmolumentTypeCommission(
                                                                               emolumentType.Id, commissionDTO.Id);
                        _emolumentTypeCommissionRepository.Add(emolumentCommission, serviceHeader);
                    }
                }

                // Removals and adds go through one SaveChanges, and the result follows the same
                // non-negative rule as the update.
                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }
        #endregion

        #region SavingsProducts

        /// <summary>
        /// Same pattern as FindCommissions, returning the SavingsProduct part of each link DTO, or
        /// null for an empty id or a null repository result.
        /// </summary>
        public List<SavingsProductDTO> FindSavingsProducts(Guid emolumentTypeId, ServiceHeader serviceHeader)
        {
            if (emolumentTypeId == Guid.Empty) return null;

            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var spec = EmolumentTypeSavingsProductSpecifications.EmolumentTypeSavingsProductWithEmolumentTypeId(emolumentTypeId);
                var result = _emolumentTypeSavingsProductRepository.AllMatching(spec, serviceHeader);

                return result?.ProjectedAsCollection<EmolumentTypeSavingsProductDTO>().Select(p => p.SavingsProduct).ToList();
            }
        }

        /// <summary>
        /// Replaces all savings product links for the emolument type in the same
        /// remove-all-then-add way as UpdateCommissions; false comes back for a null list or a
        /// missing emolument type, and an empty list clears every link.
        /// </summary>
        public bool UpdateSavingsProducts(Guid emolumentTypeId, List<SavingsProductDTO> savingsProductDTOs, ServiceHeader serviceHeader)
        {
            if (savingsProductDTOs == null) return false;

            using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                var emolumentType = _emolumentTypeRepository.Get(emolumentTypeId, serviceHeader);
                if (emolumentType == null) return false;

                var spec = EmolumentTypeSavingsProductSpecifications.EmolumentTypeSavingsProductWithEmolumentTypeId(emolumentTypeId);
                var emolumentTypeSavingsProducts = _emolumentTypeSavingsProductRepository.AllMatching(spec, serviceHeader);

                emolumentTypeSavingsProducts?.ForEach(x => _emolumentTypeSavingsProductRepository.Remove(x, serviceHeader));

                if (savingsProductDTOs.Any())
                {
                    foreach (var savingsProductDTO in savingsProductDTOs)
                    {
                        // Only the savings product DTO's Id is taken into the new link row.
                        var emolumentCommission = EmolumentTypeSavingsProductFactory.CreateEmolumentTypeSavingsProduct(
                                                                               emolumentType.Id, savingsProductDTO.Id);
                        _emolumentTypeSavingsProductRepository.Add(emolumentCommission, serviceHeader);
                    }
                }

                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }
        #endregion Savings

        /// <summary>
        /// Makes the given emolument type the single active one: it is activated and every other
        /// stored type is deactivated, all in one SaveChanges. With X, Y and Z stored and Y active,
        /// activating X leaves X active and Y and Z inactive.
        /// </summary>
        private bool ActivateEmolumentType(Guid emolumentTypeId, ServiceHeader serviceHeader)
        {
            if (emolumentTypeId == Guid.Empty) return false;

            using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                var emolumentTypeForActivate = _emolumentTypeRepository.Get(emolumentTypeId, serviceHeader);

                // An unknown id returns false before any other emolument type is changed.
                if (emolumentTypeForActivate == null) return false;

                emolumentTypeForActivate.Activate();

                var emolumentTypesAvailable = _emolumentTypeRepository.GetAll(serviceHeader);
                // Every stored emolument type is walked, so the cost grows with the table; the
                // target is skipped by comparing Ids.
                foreach (var emolumentType in emolumentTypesAvailable)
                {
                    if (emolumentType.Id != emolumentTypeForActivate.Id)
                    {
                        // Each other type is loaded again by its Id and deactivated whether or not
                        // it was active before.
                        var emolumentTypeToDeativate = _emolumentTypeRepository.Get(emolumentType.Id, serviceHeader);
                        emolumentTypeToDeativate.DeActivate();
                    }
                }

                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }
    }
}
