/*
 * Handles creating, updating and reading electoral zones, which form a tree where each zone may
 * have a parent and children. Add and update validate a binding-model copy of the incoming DTO,
 * save inside a writable database scope, and then clear this application domain's two cached zone
 * lists. Reads open read-only scopes and return DTOs. FindElectoralZones loads the root zones with
 * their children and can flatten the tree into one list with a computed depth for each zone.
 * FindCachedElectoralZones caches that list per domain, and the text search filters and pages it
 * in memory.
 */
namespace Application.MainBoundedContext.RegistryModule.Services
{
    #region Using Directives

    using Application.MainBoundedContext.DTO;
    using Application.MainBoundedContext.DTO.Extensions;
    using Application.MainBoundedContext.DTO.RegistryModule;
    using Domain.MainBoundedContext.RegistryModule.Aggregates.ElectoralZoneAgg;
    using Domain.Seedwork;
    using Domain.Seedwork.Specification;
    using Infrastructure.Crosscutting.Framework.Utils;
    using LazyCache;
    using Valrezo.EntityFramework.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading.Tasks;
    using Infrastructure.Crosscutting.Framework.Extensions;
    using static Infrastructure.Crosscutting.Framework.Extensions.StringExtensions;

    #endregion Using Directives

    /// <summary>
    /// Defines the <see cref="ElectoralZoneAppService" />
    /// </summary>
    public class ElectoralZoneAppService : IElectoralZoneAppService
    {
        #region Fields

        /// <summary>
        /// Defines the _dbContextScopeFactory
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;

        /// <summary>
        /// Defines the _electoralZoneRepository
        /// </summary>
        private readonly IRepository<ElectoralZone> _electoralZoneRepository;

        /// <summary>
        /// Reference to a cache handler, thanks to a lazy instantion pattern.
        /// </summary>
        private readonly IAppCache _appCache;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ElectoralZoneAppService" /> class.
        /// </summary>
        /// <param name="dbContextScopeFactory">The dbContextScopeFactory<see cref="IDbContextScopeFactory" /></param>
        /// <param name="electoralZoneDTORepository">The electoralZoneDTORepository<see cref="IRepository{ElectoralZone}" /></param>
        /// <param name="appCache">The appCache<see cref="IAppCache" /></param>
        public ElectoralZoneAppService(
            IDbContextScopeFactory dbContextScopeFactory,
            IRepository<ElectoralZone> electoralZoneDTORepository,
            IAppCache appCache)
        {
            // The scope factory and the repository are both required, and a null for either stops
            // construction with an ArgumentNullException naming that parameter.
            if (dbContextScopeFactory == null)
            {
                throw new ArgumentNullException(nameof(dbContextScopeFactory));
            }
            if (electoralZoneDTORepository == null)
            {
                throw new ArgumentNullException(nameof(electoralZoneDTORepository));
            }

            this._dbContextScopeFactory = dbContextScopeFactory;
            this._electoralZoneRepository = electoralZoneDTORepository;

            // FindCachedElectoralZones fills this cache, and the add and update methods remove its
            // two entries after each save attempt.
            _appCache = appCache;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// The AddNewElectoralZoneAsync
        /// </summary>
        /// <param name="electoralZoneDTO">The electoralZoneDTO<see cref="ElectoralZoneDTO" /></param>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader" /></param>
        /// <returns>The <see cref="Task{ElectoralZoneDTO}" /></returns>
        public async Task<ElectoralZoneDTO> AddNewElectoralZoneAsync(ElectoralZoneDTO electoralZoneDTO, ServiceHeader serviceHeader)
        {
            // The binding model is a validation copy; the entity below takes only its ParentId, so
            // a root zone sent with an empty Guid is stored with a null parent.
            var bindingModel = electoralZoneDTO.ProjectedAs<ElectoralZoneBindingModel>();

            // A fresh Guid acts as a placeholder parent that no stored zone can share in practice,
            // so validation below always runs against a non-empty ParentId.
            var newDefaultGuid = Guid.NewGuid();

            // Both a missing and an empty parent count as "no parent" and get the placeholder.
            if (bindingModel.ParentId == Guid.Empty || bindingModel.ParentId == null)
                bindingModel.ParentId = newDefaultGuid;

            bindingModel.ValidateAll();

            // All validation messages are joined into one exception message, one per line, and
            // nothing is written or evicted from the cache.
            if (bindingModel.HasErrors)
            {
                throw new InvalidOperationException(string.Join(Environment.NewLine, bindingModel.ErrorMessages));
            }
            else
            {
                // Equality with the placeholder shows that the caller gave no parent, so the value
                // goes back to null before the entity is built.
                if (bindingModel.ParentId == newDefaultGuid)
                    bindingModel.ParentId = null;

                // The finally block clears the cache whether the save succeeds, reports no rows or
                // throws; the validation failure above happens before this try, so it leaves the
                // cache untouched.
                try
                {
                    using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
                    {
                        // Only ParentId comes from the binding model; description, type and
                        // remarks are read straight from the caller's DTO.
                        var newElectoralZone = ElectoralZoneFactory.CreateElectoralZone(
                            bindingModel.ParentId,
                            electoralZoneDTO.Description,
                            electoralZoneDTO.Type,
                            electoralZoneDTO.Remarks);

                        //Evaluates if DTO is Lockable
                        if (electoralZoneDTO.IsLocked)
                            newElectoralZone.Lock();
                        else
                            newElectoralZone.UnLock();

                        _electoralZoneRepository.Add(newElectoralZone, serviceHeader);

                        // The caller gets the projected new zone only when the save reports at
                        // least one affected row, and null when it reports none.
                        return (await dbContextScope.SaveChangesAsync(serviceHeader)) > 0 ? newElectoralZone.ProjectedAs<ElectoralZoneDTO>() : null;
                    }
                }
                finally
                {
                    // These keys match the two that FindCachedElectoralZones uses; for a domain
                    // named "Alpha" they are "Alpha_FindElectoralZones" and
                    // "Alpha_FindElectoralZones_Roots".
                    _appCache.Remove($"{serviceHeader.ApplicationDomainName}_FindElectoralZones");
                    _appCache.Remove($"{serviceHeader.ApplicationDomainName}_FindElectoralZones_Roots");
                }
            }
        }

        /// <summary>
        /// The UpdateElectoralZoneAsync
        /// </summary>
        /// <param name="electoralZoneDTO">The electoralZoneDTO<see cref="ElectoralZoneDTO" /></param>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader" /></param>
        /// <returns>The <see cref="Task{bool}" /></returns>
        public async Task<bool> UpdateElectoralZoneAsync(ElectoralZoneDTO electoralZoneDTO, ServiceHeader serviceHeader)
        {
            var bindingModel = electoralZoneDTO.ProjectedAs<ElectoralZoneBindingModel>();

            var newDefaultGuid = Guid.NewGuid();

            // This uses the same placeholder trick as the add method, so a zone without a parent
            // passes validation and is still stored with a null parent.
            if (bindingModel.ParentId == Guid.Empty || bindingModel.ParentId == null)
                bindingModel.ParentId = newDefaultGuid;

            bindingModel.ValidateAll();

            if (bindingModel.HasErrors)
            {
                throw new InvalidOperationException(string.Join(Environment.NewLine, bindingModel.ErrorMessages));
            }
            else
            {
                if (bindingModel.ParentId == newDefaultGuid)
                    bindingModel.ParentId = null;

                try
                {
                    using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
                    {
                        // The stored zone is looked up by the DTO's Id inside the same writable
                        // scope that later saves the merge.
                        var currentElectoralZone = await _electoralZoneRepository.GetAsync(electoralZoneDTO.Id, serviceHeader);

                        // If no zone has that Id, nothing is merged, and the return value depends
                        // only on what the save reports.
                        if (currentElectoralZone != null)
                        {
                            // A new, separate entity holds the incoming values, and Merge receives
                            // it together with the stored zone.
                            ElectoralZone updateElectoralZone = ElectoralZoneFactory.CreateElectoralZone(
                                        bindingModel.ParentId,
                                        electoralZoneDTO.Description,
                                        electoralZoneDTO.Type,
                                        electoralZoneDTO.Remarks);

                            //Evaluates if DTO is lockable
                            if (electoralZoneDTO.IsLocked)
                                updateElectoralZone.Lock();
                            else
                                updateElectoralZone.UnLock();

                            _electoralZoneRepository.Merge(currentElectoralZone, updateElectoralZone, serviceHeader);
                        }

                        int numberOfChanges = await dbContextScope.SaveChangesAsync(serviceHeader);

                        // True only when the save reports at least one changed row, so an update
                        // that changes nothing returns false.
                        return (numberOfChanges > 0);
                    }
                }
                finally
                {
                    // These are the same two keys that the add method clears, so the cached lists
                    // are rebuilt on the next cached read.
                    _appCache.Remove($"{serviceHeader.ApplicationDomainName}_FindElectoralZones");
                    _appCache.Remove($"{serviceHeader.ApplicationDomainName}_FindElectoralZones_Roots");
                }
            }
        }

        /// <summary>
        /// The FindElectoralZonesAsync
        /// </summary>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader" /></param>
        /// <returns>The <see cref="Task{List{ElectoralZoneDTO}}" /></returns>
        public async Task<List<ElectoralZoneDTO>> FindElectoralZonesAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<ElectoralZone> parentElectoralZoneSpec = ElectoralZoneSpecifications.ParentElectoralZones();

                // The children expression asks the repository to load each matching zone's
                // Children too, and the repository maps the results straight to DTOs.
                return await _electoralZoneRepository.AllMatchingAsync<ElectoralZoneDTO>(parentElectoralZoneSpec,
                    serviceHeader,
                    c => c.Children);
            }
        }

        /// <summary>
        /// The FindElectoralZonesAsync
        /// </summary>
        /// <param name="pageIndex">The pageIndex<see cref="int" /></param>
        /// <param name="pageSize">The pageSize<see cref="int" /></param>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader" /></param>
        /// <returns>The <see cref="Task{PageCollectionInfo{ElectoralZoneDTO}}" /></returns>
        public async Task<PageCollectionInfo<ElectoralZoneDTO>> FindElectoralZonesAsync(
            int pageIndex,
            int pageSize,
            ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = ElectoralZoneSpecifications.DefaultSpec();
                // Pages follow the order of SequentialId, so consecutive page indexes do not
                // overlap.
                var orderByList = new List<string>
                    {
                        "SequentialId"
                    };
                // Matching, ordering and paging are all done by the repository call, which returns
                // the page already as DTOs.
                var pcoElectoralZoneList = await _electoralZoneRepository.AllMatchingPagedAsync<ElectoralZoneDTO>(
                    spec,
                    pageIndex,
                    pageSize,
                    orderByList,
                    true,
                    serviceHeader);
                return pcoElectoralZoneList;
            }
        }

        /// <summary>
        /// The FindElectoralZonesAsync
        /// </summary>
        /// <param name="text">The text<see cref="string" /></param>
        /// <param name="pageIndex">The pageIndex<see cref="int" /></param>
        /// <param name="pageSize">The pageSize<see cref="int" /></param>
        /// <param name="updateDepth">The updateDepth<see cref="bool" /></param>
        /// <param name="traverseTree">The traverseTree<see cref="bool" /></param>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader" /></param>
        /// <returns>The <see cref="PageCollectionInfo{ElectoralZoneDTO}" /></returns>
        public PageCollectionInfo<ElectoralZoneDTO> FindElectoralZonesAsync(
            string text,
            int pageIndex,
            int pageSize,
            bool updateDepth,
            bool traverseTree,
            ServiceHeader serviceHeader)
        {
            // The zone list is built fresh here, with no cache involved.
            var electoralZoneDTOList = FindElectoralZones(serviceHeader, updateDepth, traverseTree);

            if (electoralZoneDTOList != null && electoralZoneDTOList.Any())
            {
                // Filtering and paging run in memory over the flattened list; for example, a
                // pageSize of 10 and a pageIndex of 2 are applied to the zones whose description
                // matches the text.
                return electoralZoneDTOList.AsQueryable().AllMatchingPaged(ElectoralZoneDTOSpecifications.DefaultSpec(text), pageIndex, pageSize);
            }

            // When no root zones exist, the caller gets null instead of an empty page.
            return null;
        }


        /// <summary>
        /// The FindCachedElectoralZones
        /// </summary>
        /// <param name="updateDepth">The updateDepth<see cref="bool" /></param>
        /// <param name="traverseTree">The traverseTree<see cref="bool" /></param>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader" /></param>
        /// <returns>The <see cref="List{ElectoralZoneDTO}" /></returns>
        public List<ElectoralZoneDTO> FindCachedElectoralZones(bool updateDepth, bool traverseTree, ServiceHeader serviceHeader)
        {
            // The cache key depends on the application domain and on traverseTree; updateDepth
            // does not change the list that is built. An add or update clears both entries.
            return _appCache.GetOrAdd(
                traverseTree ? $"{serviceHeader.ApplicationDomainName}_FindElectoralZones" : $"{serviceHeader.ApplicationDomainName}_FindElectoralZones_Roots",
                () => FindElectoralZones(serviceHeader, updateDepth, traverseTree));
        }

        /// <summary>
        /// The FindElectoralZone
        /// </summary>
        /// <param name="electoralZoneId">The electoralZoneId<see cref="Guid" /></param>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader" /></param>
        /// <returns>The <see cref="ElectoralZoneDTO" /></returns>
        public ElectoralZoneDTO FindElectoralZone(Guid electoralZoneId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The lookup runs by id inside a read-only scope, and a missing zone gives null
                // instead of an exception.
                var electoralZone = _electoralZoneRepository.Get(electoralZoneId, serviceHeader);

                if (electoralZone != null)
                {
                    return electoralZone.ProjectedAs<ElectoralZoneDTO>();
                }

                return null;
            }
        }

        /// <summary>
        /// The FindElectoralZones
        /// </summary>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader" /></param>
        /// <param name="updateDepth">The updateDepth<see cref="bool" /></param>
        /// <param name="traverseTree">The traverseTree<see cref="bool" /></param>
        /// <returns>The <see cref="List{ElectoralZoneDTO}" /></returns>
        public List<ElectoralZoneDTO> FindElectoralZones(ServiceHeader serviceHeader, bool updateDepth = false, bool traverseTree = true)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                List<ElectoralZone> parentElectoralZones = null;
                // This is the same specification as the async list method, with children loaded,
                // so each result is the top of a branch the traversal walks down.
                ISpecification<ElectoralZone> parentElectoralZoneSpec = ElectoralZoneSpecifications.ParentElectoralZones();

                parentElectoralZones = _electoralZoneRepository.AllMatching(parentElectoralZoneSpec,
                    serviceHeader,
                    c => c.Children);

                // If no root zones are found, the method returns null instead of an empty list.
                if (parentElectoralZones != null && parentElectoralZones.Any())
                {
                    List<ElectoralZoneDTO> electoralZoneDTOList = new List<ElectoralZoneDTO>();
                    // The delegate is declared before it is assigned so that the lambda can refer
                    // to itself and recurse into the children.
                    Action<ElectoralZoneDTO> traverse = null;
                    traverse = node =>
                    {
                        // Depth is the number of Parent links walked up from the node: a node
                        // whose Parent is null gets 0, and a node whose parent has no parent gets
                        // 1.
                        int currentDepth = 0;
                        var parent = node;
                        while (parent.Parent != null)
                        {
                            parent = parent.Parent;
                            currentDepth++;
                        }

                        // The copy leaves out Children, so every entry in the result is flat and
                        // the tree shape survives only through ParentId and Depth.
                        var thisNode = new ElectoralZoneDTO
                        {
                            Id = node.Id,
                            ParentId = node.ParentId,
                            Description = node.Description,
                            Type = node.Type,
                            Depth = currentDepth,
                            Remarks = node.Remarks,
                            IsLocked = node.IsLocked,
                            CreatedBy = node.CreatedBy,
                            CreatedDate = node.CreatedDate
                        };
                        // Each node is added before its children are visited, so the list is in
                        // pre-order: a root, then all of its branch, then the next root.
                        electoralZoneDTOList.Add(thisNode);

                        if (node.Children != null)
                        {
                            foreach (var child in node.Children)
                            {
                                traverse(child);
                            }
                        }
                    };

                    // With traverseTree false, only the root zones are returned, projected
                    // directly, with no descendants and with no Depth set here.
                    if (traverseTree)
                    {
                        foreach (var parentElectoralZone in parentElectoralZones)
                            traverse(parentElectoralZone.ProjectedAs<ElectoralZoneDTO>());
                    }
                    else
                        electoralZoneDTOList = parentElectoralZones.ProjectedAsCollection<ElectoralZoneDTO>();

                    return electoralZoneDTOList;
                }

                return null;
            }
        }

        #endregion Methods

        /// <summary>
        /// Defines the <see cref="ElectoralZoneDTOSpecifications" />
        /// </summary>
        public static class ElectoralZoneDTOSpecifications
        {
            #region Methods

            /// <summary>
            /// The DefaultSpec
            /// </summary>
            /// <returns>The <see cref="Specification{ElectoralZoneDTO}" /></returns>
            public static Specification<ElectoralZoneDTO> DefaultSpec(string text)
            {
                // With no text the specification matches every zone, so the page covers the whole
                // list.
                Specification<ElectoralZoneDTO> specification = new TrueSpecification<ElectoralZoneDTO>();

                if (!String.IsNullOrWhiteSpace(text))
                {
                    // The match is a case-insensitive substring test on Description, so the text
                    // "north" matches "North Ward".
                    var descriptionSpec = new DirectSpecification<ElectoralZoneDTO>(c => c.Description.Contains(text, StringComparison.OrdinalIgnoreCase));

                    // The description condition is added to the match-all specification with a
                    // logical AND.
                    specification &= descriptionSpec;
                }

                return specification;
            }

            #endregion Methods
        }
    }
}
