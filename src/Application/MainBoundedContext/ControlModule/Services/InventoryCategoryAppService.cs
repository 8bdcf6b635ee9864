/*
 * Application service that creates, updates and reads inventory categories, which form a
 * parent/child tree. Writes run inside a database context scope created per call, and reads inside
 * a read-only scope. After every add or update attempt, the tree cache entry for the caller's
 * application domain is dropped so the next cached read rebuilds it. The tree is read by loading
 * the top-level categories with their Children, then walking each branch depth-first into a flat
 * list with a computed Depth. Paged text search over that list is done in memory with a DTO
 * specification, while other paged queries go through the repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.ControlModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.ControlModule.Aggregates.InventoryCategoryAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Utils;
using LazyCache;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.ControlModule.Services
{
    public class InventoryCategoryAppService : IInventoryCategoryAppService
    {
        /// <summary>
        /// Each write and read opens its own scope from this factory, so the repository's work and
        /// SaveChangesAsync share one unit of work per call.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<InventoryCategory> _inventoryCategoryRepository;
        /// <summary>
        /// Holds one flattened tree per application domain, under the key
        /// "{ApplicationDomainName}_FindInventoryCategories", which the add and update methods also
        /// remove.
        /// </summary>
        private readonly IAppCache _appCache;

        public InventoryCategoryAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<InventoryCategory> inventoryCategoryRepository, IAppCache appCache)
        {
            if (dbContextScopeFactory == null) { throw new ArgumentNullException("dbContextScopeFactory"); }
            if (inventoryCategoryRepository == null) { throw new ArgumentNullException("inventoryCategoryRepository"); }
            if (appCache == null) { throw new ArgumentNullException("appCache"); }

            _dbContextScopeFactory = dbContextScopeFactory;
            _inventoryCategoryRepository = inventoryCategoryRepository;
            _appCache = appCache;
        }

        /// <summary>
        /// Returns null without touching the database or the cache when the DTO is null.
        /// </summary>
        public async Task<InventoryCategoryDTO> AddNewInventoryCategoryAsync(InventoryCategoryDTO inventoryCategoryDTO, ServiceHeader serviceHeader)
        {
            if (inventoryCategoryDTO != null)
            {
                InventoryCategoryDTO inventoryCategoryDTOAdded = null;
                try
                {
                    // Add and save must happen inside this scope, since SaveChangesAsync on the
                    // scope is what commits the added entity.
                    using (var dbContextScope = _dbContextScopeFactory.Create())
                    {
                        var entity = InventoryCategoryFactory.CreateInventoryCategory(
                                            inventoryCategoryDTO.ParentId,
                                            inventoryCategoryDTO.ChartOfAccountId,
                                            inventoryCategoryDTO.ExpenseChartOfAccountId,
                                            inventoryCategoryDTO.Description,
                                            (int)inventoryCategoryDTO.Type,
                                            inventoryCategoryDTO.Remarks);

                        // The factory call does not take the lock flag, so it is applied here
                        // before the entity is added.
                        if (inventoryCategoryDTO.IsLocked) { entity.Lock(); } else { entity.UnLock(); }

                        _inventoryCategoryRepository.Add(entity, serviceHeader);

                        await dbContextScope.SaveChangesAsync(serviceHeader);

                        // The added entity is projected back whatever number SaveChangesAsync
                        // reports; if the save throws, the finally block still runs and the
                        // exception propagates.
                        inventoryCategoryDTOAdded = entity.ProjectedAs<InventoryCategoryDTO>();
                    }
                }
                finally
                {
                    // Remove entities list from cache
                    _appCache.Remove(string.Format("{0}_FindInventoryCategories", serviceHeader.ApplicationDomainName));
                }

                return inventoryCategoryDTOAdded;
            }

            return null;
        }

        /// <summary>
        /// Returns false, with no cache removal, when the DTO is null or its Id is Guid.Empty,
        /// because that check comes before the try block.
        /// </summary>
        public async Task<bool> UpdateInventoryCategoryAsync(InventoryCategoryDTO inventoryCategoryDTO, ServiceHeader serviceHeader)
        {
            bool saveChangesResult = false;

            if (inventoryCategoryDTO == null || inventoryCategoryDTO.Id == Guid.Empty)
                return saveChangesResult;

            try
            {
                using (var dbContextScope = _dbContextScopeFactory.Create())
                {
                    var entity = await _inventoryCategoryRepository.GetAsync(inventoryCategoryDTO.Id, serviceHeader);
                    if (entity != null)
                    {
                        // A detached entity is built from the DTO values and passed to Merge,
                        // which applies them to the loaded entity rather than replacing it.
                        var entityMod = InventoryCategoryFactory.CreateInventoryCategory(
                                            inventoryCategoryDTO.ParentId,
                                            inventoryCategoryDTO.ChartOfAccountId,
                                            inventoryCategoryDTO.ExpenseChartOfAccountId,
                                            inventoryCategoryDTO.Description,
                                            (int)inventoryCategoryDTO.Type,
                                            inventoryCategoryDTO.Remarks);
                        
                        if (inventoryCategoryDTO.IsLocked) { entityMod.Lock(); } else { entityMod.UnLock(); }

                        _inventoryCategoryRepository.Merge(entity, entityMod, serviceHeader);
                    }

                    // When the Id matches no row, nothing is merged, so the result is true only if
                    // the save still reports more than zero changes.
                    saveChangesResult = await dbContextScope.SaveChangesAsync(serviceHeader) > 0;
                }
            }
            finally
            {
                // Remove entities list from cache
                _appCache.Remove(string.Format("{0}_FindInventoryCategories", serviceHeader.ApplicationDomainName));
            }

            return saveChangesResult;
        }

        public async Task<List<InventoryCategoryDTO>> FindInventoryCategoriesAsync(ServiceHeader serviceHeader)
        {
            // Asynchronous counterpart of the tree query below, returning only the top-level
            // categories with Children loaded and projected, without flattening or Depth values.
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<InventoryCategory> spec = InventoryCategorySpecifications.ParentInventoryCategories();

                return await _inventoryCategoryRepository.AllMatchingAsync<InventoryCategoryDTO>(spec, serviceHeader, c => c.Children);
            }
        }

        public List<InventoryCategoryDTO> FindCachedInventoryCategories(bool updateDepth, bool traverseTree, ServiceHeader serviceHeader)
        {
            // The cache entry holds only the flattened tree; updateDepth does not change the
            // result, and a top-level-only request reads past the cache. A null result from an
            // empty tree is what gets cached.
            if (!traverseTree)
                return FindInventoryCategories(serviceHeader, updateDepth, traverseTree);

            // GetOrAdd runs the factory only on a cache miss; the stored flattened list is then
            // shared by all callers of that application domain until an add or update removes it.
            return _appCache.GetOrAdd(string.Format("{0}_FindInventoryCategories", serviceHeader.ApplicationDomainName), () => FindInventoryCategories(serviceHeader, updateDepth, traverseTree));
        }

        /// <summary>
        /// Builds the whole tree uncached on every call, then filters and pages it in memory;
        /// returns null rather than an empty page when there are no top-level categories.
        /// </summary>
        public PageCollectionInfo<InventoryCategoryDTO> FindInventoryCategories(string text, int pageIndex, int pageSize, bool updateDepth, bool traverseTree, ServiceHeader serviceHeader)
        {
            var inventoryCategories = FindInventoryCategories(serviceHeader, updateDepth, traverseTree);

            if (inventoryCategories != null && inventoryCategories.Any())
            {
                // The DTO specification matches Description text, so searching with traverseTree
                // true can find categories at any depth, not only top-level ones.
                return inventoryCategories.AsQueryable().AllMatchingPaged(InventoryCategoryAppService.InventoryCategoryDTOSpecifications.DefaultSpec(text), pageIndex, pageSize);
            }

            return null;
        }

        public async Task<PageCollectionInfo<InventoryCategoryDTO>> FindInventoryCategoriesAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<InventoryCategory> spec = InventoryCategorySpecifications.DefaultSpec();
                var orderByProperties = new List<string> { "SequentialId" };
                // Filtering and paging run in the repository with results ordered by SequentialId;
                // only the matching page is projected to DTOs.
                return await _inventoryCategoryRepository.AllMatchingPagedAsync<InventoryCategoryDTO>(spec, pageIndex, pageSize, orderByProperties, true, serviceHeader);
            }
        }

        public async Task<PageCollectionInfo<InventoryCategoryDTO>> FindInventoryCategoriesAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = InventoryCategorySpecifications.InventoryCategoryFullText(text);
                var orderByProperties = new List<string> { "SequentialId" };
                return await _inventoryCategoryRepository.AllMatchingPagedAsync<InventoryCategoryDTO>(spec, pageIndex, pageSize, orderByProperties, true, serviceHeader);
            }
        }

        public InventoryCategoryDTO FindInventoryCategory(Guid inventoryCategoryId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Looks up a single category by Id and projects it to a DTO, without the Depth
                // computed by the tree walk.
                return _inventoryCategoryRepository.Get(inventoryCategoryId, serviceHeader).ProjectedAs<InventoryCategoryDTO>();
            }
        }

        /// <summary>
        /// With the defaults, returns the whole tree flattened in depth-first order; returns null,
        /// not an empty list, when no top-level category exists.
        /// </summary>
        public List<InventoryCategoryDTO> FindInventoryCategories(ServiceHeader serviceHeader, bool updateDepth = false, bool traverseTree = true)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Find only nodes at parent level, all others will be traversed using recursive foreach below
                ISpecification<InventoryCategory> spec = InventoryCategorySpecifications.ParentInventoryCategories();

                // Children are loaded with the top-level categories because the traversal below
                // reads node.Children.
                var inventoryCategories = _inventoryCategoryRepository.AllMatching(spec, serviceHeader, c => c.Children);

                if (inventoryCategories != null && inventoryCategories.Any())
                {
                    var inventoryCategoriesDTOList = new List<InventoryCategoryDTO>();

                    // Declared as null first so the delegate can call itself recursively through
                    // the variable.
                    Action<InventoryCategoryDTO> traverse = null;
                    traverse = delegate (InventoryCategoryDTO node)
                    {
                        // Depth counts Parent links up to a node with no Parent: a top-level node
                        // gets 0, and a node whose Parent is that top-level node gets 1.
                        int depth = 0;
                        var parent = node;
                        while (parent.Parent != null)
                        {
                            parent = parent.Parent;
                            depth++;
                        }

                        // A new DTO is created with only these fields copied, so the flat list
                        // holds no Parent or Children references.
                        var inventoryCategoryDTO = new InventoryCategoryDTO
                        {
                            Id = node.Id,
                            ParentId = node.ParentId,
                            Description = node.Description,
                            Type = node.Type,
                            Depth = depth,
                            Remarks = node.Remarks,
                            IsLocked = node.IsLocked,
                            CreatedDate = node.CreatedDate,
                            ChartOfAccountId = node.ChartOfAccountId,
                            ExpenseChartOfAccountId = node.ExpenseChartOfAccountId,
                        };

                        // Each node is added before its children are visited, so the order is
                        // pre-order: a parent, then its whole subtree, then its next sibling.
                        inventoryCategoriesDTOList.Add(inventoryCategoryDTO);

                        if (node.Children != null)
                        {
                            foreach (var item in node.Children)
                            {
                                traverse(item);
                            }
                        }
                    };

                    if (traverseTree)
                    {
                        foreach (var item in inventoryCategories)
                        {
                            traverse(item.ProjectedAs<InventoryCategoryDTO>());
                        }
                    }
                    else
                    {
                        // Projects only the top-level entities without walking children, so this
                        // list's Depth values are not set by this method.
                        inventoryCategoriesDTOList = ((IEnumerable<Entity>)inventoryCategories).ProjectedAsCollection<InventoryCategoryDTO>();
                    }

                    // Return flattened list of category items
                    return inventoryCategoriesDTOList;
                }

                return null;
            }
        }

        #region Specifications

        public static class InventoryCategoryDTOSpecifications
        {
            /// <summary>
            /// With null or whitespace text, the spec matches every DTO; otherwise it adds a
            /// case-insensitive match on Description.
            /// </summary>
            public static Specification<InventoryCategoryDTO> DefaultSpec(string text)
            {
                Specification<InventoryCategoryDTO> spec = (new TrueSpecification<InventoryCategoryDTO>());

                if (!string.IsNullOrWhiteSpace(text))
                {
                    DirectSpecification<InventoryCategoryDTO> containsText = new DirectSpecification<InventoryCategoryDTO>(c => c.Description.Contains(text, StringComparison.OrdinalIgnoreCase));

                    // The &= combines the two specifications, so the result requires the
                    // always-true spec and the text match together.
                    spec &= containsText;
                }

                return spec;
            }
        }

        #endregion
    }
}
