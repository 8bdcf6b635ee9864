/*
 * Manages duty stations, which form a tree through ParentId, Parent and Children. Adds and updates
 * project the DTO to a DutyStationBindingModel, validate it, build an entity through
 * DutyStationFactory and save it in a scope, then remove two per-domain cache entries. Some reads
 * query the repository directly. Others go through FindDutyStations, which flattens the stations
 * and their children into one list with depths. FindCachedDutyStations stores that list in the app
 * cache under a key per application domain and tree mode. The text search rebuilds the list and
 * filters and pages it in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Domain.MainBoundedContext.RegistryModule.Aggregates.DutyStationAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Domain.Seedwork.Specification;
using Valrezo.EntityFramework.Interfaces;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.RegistryModule;
using Infrastructure.Crosscutting.Framework.Extensions;
using Application.MainBoundedContext.DTO.Extensions;
using LazyCache;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    public class DutyStationAppService : IDutyStationAppService
    {
        #region Internal Classes

        public static class DutyStationDTOSpecifications
        {
            /// <summary>
            /// Starts from a specification that matches every DTO. Non-blank text adds a
            /// case-insensitive Contains on Description, so "office" matches "Head Office"; null,
            /// empty or whitespace text leaves every item matching.
            /// </summary>
            public static Specification<DutyStationDTO> DefaultSpec(string text)
            {
                Specification<DutyStationDTO> specification = new TrueSpecification<DutyStationDTO>();
                if (!string.IsNullOrWhiteSpace(text))
                {
                    DirectSpecification<DutyStationDTO> ifSpecification = new DirectSpecification<DutyStationDTO>(c => c.Description.Contains(text, StringComparison.OrdinalIgnoreCase));
                    specification &= ifSpecification;
                }
                return specification;
            }
        }

        #endregion Internal Classes

        #region Private Fields

        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<DutyStation> _dutyStationRepository;
        /// <summary>
        /// Holds the lists built by FindCachedDutyStations, keyed by application domain name and
        /// tree mode.
        /// </summary>
        private readonly IAppCache _appCache;

        #endregion Private Fields

        #region Public Constructor

        public DutyStationAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<DutyStation> dutyStationDTORepository,
            IAppCache appCache)
        {
            if (dbContextScopeFactory == null)
            {
                throw new ArgumentNullException("dbContextScopeFactory");
            }

            if (dutyStationDTORepository == null)
            {
                throw new ArgumentNullException("dutyStationDTORepository");
            }

            _dbContextScopeFactory = dbContextScopeFactory;
            _dutyStationRepository = dutyStationDTORepository;
            _appCache = appCache;
        }

        #endregion Public Constructor

        #region IDutyStationAppService Members

        /// <summary>
        /// Throws InvalidOperationException when validation fails; otherwise it returns the saved
        /// station projected to a DTO, or null when the save writes nothing.
        /// </summary>
        public async Task<DutyStationDTO> AddNewDutyStationAsync(DutyStationDTO dutyStationDTO, ServiceHeader serviceHeader)
        {
            var dutyStationBindingModel = dutyStationDTO.ProjectedAs<DutyStationBindingModel>();

            // For a root station (ParentId null or Guid.Empty), a freshly generated Guid is put
            // into ParentId so ValidateAll sees a non-empty parent. For example, Guid.Empty
            // becomes the new Guid for validation and then null afterwards.
            var tempParentId = Guid.NewGuid(); //temp
            if (dutyStationBindingModel.ParentId == Guid.Empty || dutyStationBindingModel.ParentId == null)
            {
                dutyStationBindingModel.ParentId = tempParentId;
            }

            dutyStationBindingModel.ValidateAll();
            if (dutyStationBindingModel.HasErrors)
            {
                // Every validation message is joined with newlines into a single exception
                // message.
                throw new InvalidOperationException(string.Join(Environment.NewLine, dutyStationBindingModel.ErrorMessages));
            }

            // The reset happens only when ParentId still equals the generated Guid, so a parent
            // supplied by the caller is kept.
            if (dutyStationBindingModel.ParentId == tempParentId)
            {
                dutyStationBindingModel.ParentId = null; //reset
            }

            // The try starts after validation, so a rejected model leaves the cache untouched. Any
            // outcome of the save, including an exception, clears both entries.
            try
            {
                using (var dbContextScope = _dbContextScopeFactory.Create())
                {
                    // ParentId comes from the binding model (null for a root); Code, Description,
                    // Type and Remarks come straight from the DTO.
                    var dutyStation = DutyStationFactory.CreateDutyStation(dutyStationBindingModel.ParentId,
                                                                            dutyStationDTO.Code,
                                                                            dutyStationDTO.Description,
                                                                            dutyStationDTO.Type,
                                                                            dutyStationDTO.Remarks);
                    if (dutyStationDTO.IsLocked)
                    {
                        dutyStation.Lock();
                    }
                    else
                    {
                        dutyStation.UnLock();
                    }

                    _dutyStationRepository.Add(dutyStation, serviceHeader);

                    return (await dbContextScope.SaveChangesAsync(serviceHeader)) > 0
                            ? dutyStation.ProjectedAs<DutyStationDTO>()
                            : null;
                }
            }
            finally
            {
                // These keys must match the ones in FindCachedDutyStations, or changes would not
                // invalidate the cache.
                _appCache.Remove($"{serviceHeader.ApplicationDomainName}_FindDutyStations");
                _appCache.Remove($"{serviceHeader.ApplicationDomainName}_FindDutyStations_Roots");
            }
        }

        /// <summary>
        /// Applies the same ParentId handling and validation as the add. It then merges a fresh
        /// entity built from the DTO into the stored one. Unlike the dividend-code update, Code is
        /// taken from the DTO here, so the merge can change it.
        /// </summary>
        public async Task<bool> UpdateDutyStationAsync(DutyStationDTO dutyStationDTO, ServiceHeader serviceHeader)
        {
            var dutyStationBindingModel = dutyStationDTO.ProjectedAs<DutyStationBindingModel>();

            var tempParentId = Guid.NewGuid(); //temp
            if (dutyStationBindingModel.ParentId == Guid.Empty || dutyStationBindingModel.ParentId == null)
            {
                dutyStationBindingModel.ParentId = tempParentId;
            }

            dutyStationBindingModel.ValidateAll();
            if (dutyStationBindingModel.HasErrors)
            {
                throw new InvalidOperationException(string.Join(Environment.NewLine, dutyStationBindingModel.ErrorMessages));
            }

            if (dutyStationBindingModel.ParentId == tempParentId)
            {
                dutyStationBindingModel.ParentId = null; //reset
            }

            try
            {
                using (var dbContextScope = _dbContextScopeFactory.Create())
                {
                    // When no station has the DTO's Id, nothing is merged, but the save and the
                    // cache clearing still run.
                    var toBeUpdateDutyStation = await _dutyStationRepository.GetAsync(dutyStationDTO.Id, serviceHeader);
                    if (toBeUpdateDutyStation != null)
                    {
                        var updates = DutyStationFactory.CreateDutyStation(dutyStationBindingModel.ParentId,
                                                                            dutyStationDTO.Code,
                                                                            dutyStationDTO.Description,
                                                                            dutyStationDTO.Type,
                                                                            dutyStationDTO.Remarks);
                        if (dutyStationDTO.IsLocked)
                        {
                            updates.Lock();
                        }
                        else
                        {
                            updates.UnLock();
                        }

                        _dutyStationRepository.Merge(toBeUpdateDutyStation, updates, serviceHeader);
                    }

                    return (await dbContextScope.SaveChangesAsync(serviceHeader)) > 0;
                }
            }
            finally
            {
                _appCache.Remove($"{serviceHeader.ApplicationDomainName}_FindDutyStations");
                _appCache.Remove($"{serviceHeader.ApplicationDomainName}_FindDutyStations_Roots");
            }
        }

        /// <summary>
        /// Returns stations matching ParentDutyStations with their Children loaded, projected as
        /// they are. Returns null rather than an empty list when nothing matches.
        /// </summary>
        public async Task<List<DutyStationDTO>> FindDutyStationsAsync(ServiceHeader serviceHeader)
        {
            using (var dbContextScope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = DutyStationSpecifications.ParentDutyStations();

                var dutyStationCollection = await _dutyStationRepository.AllMatchingAsync(specification, serviceHeader
                                                                                            , c => c.Children);
                if (dutyStationCollection != null && dutyStationCollection.Any())
                {
                    return dutyStationCollection.ProjectedAsCollection<DutyStationDTO>();
                }
                return null;
            }
        }

        /// <summary>
        /// Uses the domain DefaultSpec with no text filter and orders by SequentialId. Returns null
        /// when the repository gives no page result.
        /// </summary>
        public async Task<PageCollectionInfo<DutyStationDTO>> FindDutyStationsAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var dbContextScope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = DutyStationSpecifications.DefaultSpec();

                var orderByPropertyNamesList = new List<string> { "SequentialId" };

                var pagedDutyStations = await _dutyStationRepository
                                                    .AllMatchingPagedAsync(specification,
                                                                            pageIndex,
                                                                            pageSize,
                                                                            orderByPropertyNamesList,
                                                                            true,
                                                                            serviceHeader);

                if (pagedDutyStations != null)
                {
                    var pageCollection = pagedDutyStations.PageCollection.ProjectedAsCollection<DutyStationDTO>();
                    var itemsCount = pagedDutyStations.ItemsCount;

                    return new PageCollectionInfo<DutyStationDTO>
                    {
                        PageCollection = pageCollection,
                        ItemsCount = itemsCount
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Until an add or update in the same application domain removes the entry, calls for that
        /// key return the stored list without querying the repository. A later call with a
        /// different updateDepth still gets the list that was stored first.
        /// </summary>
        public List<DutyStationDTO> FindCachedDutyStations(bool updateDepth, bool traverseTree, ServiceHeader serviceHeader)
        {
            // The key depends on the application domain name and on traverseTree; updateDepth
            // does not change the list that is built. An add or update clears both entries.
            return _appCache.GetOrAdd(traverseTree ? $"{serviceHeader.ApplicationDomainName}_FindDutyStations" : $"{serviceHeader.ApplicationDomainName}_FindDutyStations_Roots"
                , () => FindDutyStations(serviceHeader, updateDepth, traverseTree));
        }

        /// <summary>
        /// Runs synchronously despite its name and bypasses the cache, building the full list on
        /// every call. With traverseTree false, only the stations returned by the top-level query
        /// are searched.
        /// </summary>
        public PageCollectionInfo<DutyStationDTO> FindDutyStationsAsync(string text, int pageIndex, int pageSize, bool updateDepth, bool traverseTree, ServiceHeader serviceHeader)
        { 
            var list = FindDutyStations(serviceHeader, updateDepth, traverseTree);

            if (list != null && list.Any())
            {
                // Filtering by DutyStationDTOSpecifications.DefaultSpec(text) and paging both
                // happen in memory on the built list, not in the database.
                return list
                    .AsQueryable()
                    .AllMatchingPaged(DutyStationDTOSpecifications.DefaultSpec(text), pageIndex, pageSize);
            }

            return null;
        }

        public DutyStationDTO FindDutyStation(Guid dutyStationId, ServiceHeader serviceHeader)
        {
            using (var dbContextScope = _dbContextScopeFactory.CreateReadOnly())
            {
                // Returns null when no station has the id.
                var dutyStation = _dutyStationRepository.Get(dutyStationId, serviceHeader);
                if (dutyStation != null)
                {
                    return dutyStation.ProjectedAs<DutyStationDTO>();
                }

                return null;
            }
        }

        /// <summary>
        /// Loads stations matching ParentDutyStations with their Children. It returns null when
        /// none match. Otherwise it returns either the projected top-level stations or, when
        /// traverseTree is true, a flat pre-order list of every node reached through Children. For
        /// example, roots A and B, where A has children A1 and A2, give the order A, A1, A2, B.
        /// </summary>
        public List<DutyStationDTO> FindDutyStations(ServiceHeader serviceHeader
            , bool updateDepth = false, bool traverseTree = true)
        {
            using (var dbContextScope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = DutyStationSpecifications.ParentDutyStations();

                var dutyStationCollection = _dutyStationRepository.AllMatching(specification, serviceHeader, c => c.Children);
                if (dutyStationCollection != null && dutyStationCollection.Any())
                {
                    var dutyStationDTOList = new List<DutyStationDTO>();

                    // The delegate is declared as null first so the lambda can refer to itself for
                    // the recursive call.
                    Action<DutyStationDTO> traverse = null;
                    traverse = (node) =>
                    {
                        // Depth counts the Parent links present on the projected DTO. A root gives
                        // 0, and its child gives 1 when that child's Parent is populated; if
                        // Parent is not set on a node, its depth stays 0.
                        int depth = 0;
                        var ptr = node;
                        while (ptr.Parent != null)
                        {
                            ptr = ptr.Parent;
                            ++depth;
                        }

                        // Only scalar fields plus the computed Depth are copied, so each list
                        // entry carries no Parent or Children and the result stays flat.
                        var dutyStationDTO = new DutyStationDTO
                        {
                            Id = node.Id,
                            ParentId = node.ParentId,
                            Code = node.Code,
                            Description = node.Description,
                            Type = node.Type,
                            Depth = depth,
                            Remarks = node.Remarks,
                            IsLocked = node.IsLocked,
                            CreatedBy = node.CreatedBy,
                            CreatedDate = node.CreatedDate
                        };

                        dutyStationDTOList.Add(dutyStationDTO);

                        // Visit each child of the node using recursion.
                        if (node.Children != null)
                        {
                            foreach (var child in node.Children)
                            {
                                traverse(child);
                            }
                        }
                    };

                    // Without traversal, only the top-level results are projected. This method
                    // computes no Depth and adds no child entries in that case.
                    if (traverseTree)
                    {
                        foreach (var item in dutyStationCollection)
                        {
                            traverse(item.ProjectedAs<DutyStationDTO>());
                        }
                    }
                    else
                    {
                        dutyStationDTOList = dutyStationCollection.ProjectedAsCollection<DutyStationDTO>();
                    }

                    return dutyStationDTOList;
                }
                return null;
            }
        }

        #endregion IDutyStationAppService Members
    }
}
