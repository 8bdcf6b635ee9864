/*
 * Creates, updates and looks up point-of-sale terminals, converting between PointOfSaleTerminalDTO
 * objects and PointOfSaleTerminal domain entities. Each method opens its own database context
 * scope from the injected factory: a writable scope for add and update, a read-only one for
 * queries. The repository is used inside that scope. Writes build an entity through
 * PointOfSaleTerminalFactory, set its lock state from the DTO, then save through the scope. Reads
 * project entities to DTOs and return null rather than an empty result. The ServiceHeader is
 * passed unchanged to every repository and save call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valrezo.EntityFramework.Interfaces;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.PointOfSaleTerminalAgg;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Application.MainBoundedContext.DTO.Extensions;
using Infrastructure.Crosscutting.Framework.Utils;



namespace Application.MainBoundedContext.FrontOfficeModule.Services
{
    /// <summary>
    /// PointOfSale application services
    /// </summary>
    public class PointOfSaleTerminalAppService: IPointOfSaleTerminalAppService
    {
        /// <summary>
        /// Both dependencies are required; the constructor rejects null for each, so the methods
        /// use them without further checks.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<PointOfSaleTerminal> _pointOfSaleTerminalRepository;

        public PointOfSaleTerminalAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<PointOfSaleTerminal> pointOfSaleTerminalRepository)
        {
            if (dbContextScopeFactory == null) throw new ArgumentNullException("dbContextScopeFactory");
            if (pointOfSaleTerminalRepository == null) throw new ArgumentNullException("pointOfSaleTerminalRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _pointOfSaleTerminalRepository = pointOfSaleTerminalRepository;
        }

        #region IPointOfSaleTerminalAppService Members

        /// <summary>
        /// Returns null for a null DTO. Otherwise it creates, saves and returns a new terminal,
        /// unless the teller already has one.
        /// </summary>
        public PointOfSaleTerminalDTO AddNewPointOfSaleTerminal(PointOfSaleTerminalDTO pointOfSaleTerminalDTO, ServiceHeader serviceHeader)
        {
            if (pointOfSaleTerminalDTO != null)
            {
                using (var dbContextScope = _dbContextScopeFactory.Create())
                {
                    // The teller check runs in the same scope, before the new entity is added. If
                    // the count of terminals for this TellerId is 1 or more, an
                    // InvalidOperationException is thrown and nothing is created or saved.
                    ISpecification<PointOfSaleTerminal> spec = PointOfSaleTerminalSpecifications.PointOfSaleTerminalWithTellerId(pointOfSaleTerminalDTO.TellerId);
                    if (_pointOfSaleTerminalRepository.AllMatchingCount(spec, serviceHeader) > 0)
                        throw new InvalidOperationException("Sorry, but selected teller already linked to another POS terminal!");

                    PointOfSaleTerminal newPointOfSaleTerminal = PointOfSaleTerminalFactory.CreatePointOfSaleTerminal(
                        pointOfSaleTerminalDTO.BranchId,
                        pointOfSaleTerminalDTO.TellerId,
                        pointOfSaleTerminalDTO.Description,
                        pointOfSaleTerminalDTO.UniqueIdentifier,
                        pointOfSaleTerminalDTO.MSISDN);

                    // The lock state is set explicitly in both directions, so the entity matches
                    // IsLocked whatever state the factory gives it.
                    if (pointOfSaleTerminalDTO.IsLocked) newPointOfSaleTerminal.Lock();
                    else newPointOfSaleTerminal.UnLock();

                    _pointOfSaleTerminalRepository.Add(newPointOfSaleTerminal, serviceHeader);
                    // Changes are saved before projecting. The returned DTO comes from the same
                    // entity instance that was added.
                    dbContextScope.SaveChanges(serviceHeader);

                    return newPointOfSaleTerminal.ProjectedAs<PointOfSaleTerminalDTO>();
                }
            }

            return null;
        }

        /// <summary>
        /// Returns false for a null DTO or an Id with no stored terminal. Otherwise it copies the
        /// DTO's values onto the stored terminal and saves.
        /// </summary>
        public Boolean UpdatePointOfSaleTerminal(PointOfSaleTerminalDTO pointOfSaleTerminalDTO, ServiceHeader serviceHeader)
        {
            if (pointOfSaleTerminalDTO == null) return false;

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                PointOfSaleTerminal targetPointOfSaleTerminal = _pointOfSaleTerminalRepository.Get(pointOfSaleTerminalDTO.Id, serviceHeader);

                if (targetPointOfSaleTerminal != null)
                {
                    // This source entity is never added to the repository. It only carries the
                    // DTO's values, including the lock state set below, into Merge against the
                    // loaded target.
                    PointOfSaleTerminal sourcePointOfSaleTerminal = PointOfSaleTerminalFactory.CreatePointOfSaleTerminal(
                        pointOfSaleTerminalDTO.BranchId,
                        pointOfSaleTerminalDTO.TellerId,
                        pointOfSaleTerminalDTO.Description,
                        pointOfSaleTerminalDTO.UniqueIdentifier,
                        pointOfSaleTerminalDTO.MSISDN);
                    if (pointOfSaleTerminalDTO.IsLocked) sourcePointOfSaleTerminal.Lock();
                    else sourcePointOfSaleTerminal.UnLock();

                    _pointOfSaleTerminalRepository.Merge(targetPointOfSaleTerminal, sourcePointOfSaleTerminal, serviceHeader);

                    // Any non-negative save result counts as success. A save that reports 0
                    // changes, for example after merging identical values, still returns true.
                    return dbContextScope.SaveChanges(serviceHeader) >= 0;
                }
            }

            return false;
        }

        /// <summary>
        /// Loads every terminal with no filter and projects the whole list. An empty or null
        /// repository result becomes null, not an empty list.
        /// </summary>
        public List<PointOfSaleTerminalDTO> FindPointOfSaleTerminals(ServiceHeader serviceHeader)
        {
            using (var dbContextScope = _dbContextScopeFactory.CreateReadOnly())
            {
                List<PointOfSaleTerminal> pointOfSaleTerminals = _pointOfSaleTerminalRepository.GetAll(serviceHeader);

                if (pointOfSaleTerminals != null && pointOfSaleTerminals.Any())
                    return pointOfSaleTerminals.ProjectedAsCollection<PointOfSaleTerminalDTO>();

                return null;
            }
        }

        /// <summary>
        /// Pages through all terminals using the default specification, ordered by SequentialId.
        /// Returns null if the repository returns no page object.
        /// </summary>
        public PageCollectionInfo<PointOfSaleTerminalDTO> FindPointOfSaleTerminals(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var dbContextScope = _dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<PointOfSaleTerminal> spec = PointOfSaleTerminalSpecifications.DefaultSpec();
                // The sort key is a plain string, so the compiler does not check it against the
                // entity's members.
                List<string> orderBy = new List<string> { "SequentialId" };
                PageCollectionInfo<PointOfSaleTerminal> pageCollection = _pointOfSaleTerminalRepository.AllMatchingPaged(spec, pageIndex, pageSize, orderBy, true, serviceHeader);

                if (pageCollection != null)
                {
                    // Only the current page of entities is projected. ItemsCount is copied
                    // unchanged from the repository's page result.
                    List<PointOfSaleTerminalDTO> pointOfSaleTerminalDTOCollection = pageCollection.PageCollection.ProjectedAsCollection<PointOfSaleTerminalDTO>();
                    int totalItemsCount = pageCollection.ItemsCount;

                    return new PageCollectionInfo<PointOfSaleTerminalDTO>
                    {
                        PageCollection = pointOfSaleTerminalDTOCollection,
                        ItemsCount = totalItemsCount
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Same paging and ordering as the overload above, but filtered by
        /// PointOfSaleTerminalFullText with the given text.
        /// </summary>
        public PageCollectionInfo<PointOfSaleTerminalDTO> FindPointOfSaleTerminals(String text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var dbContextScope = _dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<PointOfSaleTerminal> spec = PointOfSaleTerminalSpecifications.PointOfSaleTerminalFullText(text);
                List<string> orderBy = new List<string> { "SequentialId" };
                PageCollectionInfo<PointOfSaleTerminal> pageCollection = _pointOfSaleTerminalRepository.AllMatchingPaged(spec, pageIndex, pageSize, orderBy, true, serviceHeader);

                if (pageCollection != null)
                {
                    List<PointOfSaleTerminalDTO> pointOfSaleTerminalDTOCollection = pageCollection.PageCollection.ProjectedAsCollection<PointOfSaleTerminalDTO>();
                    int totalItemsCount = pageCollection.ItemsCount;

                    return new PageCollectionInfo<PointOfSaleTerminalDTO>
                    {
                        PageCollection = pointOfSaleTerminalDTOCollection,
                        ItemsCount = totalItemsCount
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Returns a list because several terminals may match the same UniqueIdentifier. No match
        /// yields null.
        /// </summary>
        public List<PointOfSaleTerminalDTO> FindPointOfSaleTerminalsByUniqueIdentifier(String uniqueIdentifier, ServiceHeader serviceHeader)
        {
            using (var dbContextScope = _dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<PointOfSaleTerminal> spec = PointOfSaleTerminalSpecifications.PointOfSaleTerminalWithUniqueIdentifier(uniqueIdentifier);
                List<PointOfSaleTerminal> pointOfSaleTerminals = _pointOfSaleTerminalRepository.AllMatching(spec, serviceHeader);

                if (pointOfSaleTerminals != null && pointOfSaleTerminals.Any())
                    return pointOfSaleTerminals.ProjectedAsCollection<PointOfSaleTerminalDTO>();

                return null;
            }
        }

        /// <summary>
        /// Guid.Empty returns null without opening a scope or querying. A non-empty Id with no
        /// stored terminal also yields null.
        /// </summary>
        public PointOfSaleTerminalDTO FindPointOfSaleTerminal(Guid pointOfSaleTerminalId, ServiceHeader serviceHeader)
        {
            if (pointOfSaleTerminalId != Guid.Empty)
            {
                using (var dbContextScope = _dbContextScopeFactory.CreateReadOnly())
                {
                    PointOfSaleTerminal pointOfSaleTerminal = _pointOfSaleTerminalRepository.Get(pointOfSaleTerminalId, serviceHeader);
                    if (pointOfSaleTerminal != null) return pointOfSaleTerminal.ProjectedAs<PointOfSaleTerminalDTO>();
                }
            }

            return null;
        }
        #endregion
    }
}
