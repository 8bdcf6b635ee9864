/*
 * Handles creating, updating and reading employment sectors, each with a description, a median
 * income and a lock state. Writes build a new domain entity through the factory, set its lock
 * state from the DTO and save within a writable scope. Reads run in read-only scopes and map
 * entities to DTOs. Null DTOs and empty ids are answered with null or false before any scope is
 * opened.
 */
namespace Application.MainBoundedContext.RegistryModule.Services
{
    #region Using Directives

    using Application.MainBoundedContext.DTO;
    using Application.MainBoundedContext.DTO.Extensions;
    using Application.MainBoundedContext.DTO.RegistryModule;
    using Domain.MainBoundedContext.RegistryModule.Aggregates.EmploymentSectorAgg;
    using Domain.Seedwork;
    using Domain.Seedwork.Specification;
    using Infrastructure.Crosscutting.Framework.Utils;
    using Valrezo.EntityFramework.Interfaces;
    using System;
    using System.Collections.Generic;

    #endregion Using Directives

    /// <summary>
    /// Defines the <see cref="EmploymentSectorAppService" />
    /// </summary>
    public class EmploymentSectorAppService : IEmploymentSectorAppService
    {
        #region Fields

        /// <summary>
        /// Defines the _dbContextScopeFactory
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;

        /// <summary>
        /// Defines the _employmentSectorRepository
        /// </summary>
        private readonly IRepository<EmploymentSector> _employmentSectorRepository;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EmploymentSectorAppService" /> class.
        /// </summary>
        /// <param name="dbContextScopeFactory">The dbContextScopeFactory<see cref="IDbContextScopeFactory" /></param>
        /// <param name="employmentSectorRepository">The employmentSectorRepository<see cref="IRepository{EmploymentSector}" /></param>
        public EmploymentSectorAppService(
            IDbContextScopeFactory dbContextScopeFactory,
            IRepository<EmploymentSector> employmentSectorRepository)
        {
            // The scope factory and the repository are both required, and a null for either throws
            // ArgumentNullException naming that parameter.
            if (dbContextScopeFactory == null)
            {
                throw new ArgumentNullException(nameof(dbContextScopeFactory));
            }
            if (employmentSectorRepository == null)
            {
                throw new ArgumentNullException(nameof(employmentSectorRepository));
            }

            this._dbContextScopeFactory = dbContextScopeFactory;
            this._employmentSectorRepository = employmentSectorRepository;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// The AddNewEmploymentSector
        /// </summary>
        /// <param name="employmentSectorDTO">The employmentSectorDTO<see cref="EmploymentSectorDTO" /></param>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader" /></param>
        /// <returns>The <see cref="EmploymentSectorDTO" /></returns>
        public EmploymentSectorDTO AddNewEmploymentSector(EmploymentSectorDTO employmentSectorDTO, ServiceHeader serviceHeader)
        {
            EmploymentSector newEmploymentSector;

            // A null DTO returns null before any database scope is opened.
            if (employmentSectorDTO == null)
                return null;

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                // The entity is built from the description and median income, and its lock state
                // is set from the DTO before it is added.
                newEmploymentSector = EmploymentSectorFactory.CreateEmploymentSector(employmentSectorDTO.Description, employmentSectorDTO.MedianIncome);

                //Evaluates if DTO is Lockable
                if (employmentSectorDTO.IsLocked)
                    newEmploymentSector.Lock();
                else
                    newEmploymentSector.UnLock();

                _employmentSectorRepository.Add(newEmploymentSector, serviceHeader);

                // The count of saved rows is not checked, so the projected entity is returned
                // whatever the save reports, unless the save throws.
                dbContextScope.SaveChanges(serviceHeader);

                return newEmploymentSector.ProjectedAs<EmploymentSectorDTO>();
            }
        }

        /// <summary>
        /// The UpdateEmploymentSector
        /// </summary>
        /// <param name="employmentSectorDTO">The employmentSectorDTO<see cref="EmploymentSectorDTO" /></param>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader" /></param>
        /// <returns>The <see cref="bool" /></returns>
        public bool UpdateEmploymentSector(EmploymentSectorDTO employmentSectorDTO, ServiceHeader serviceHeader)
        {
            // An empty Id can never match a stored sector, so false is returned without touching
            // the database.
            if (employmentSectorDTO == null || employmentSectorDTO.Id == Guid.Empty)
                return false;

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                var currentEmploymentSector = _employmentSectorRepository.Get(employmentSectorDTO.Id, serviceHeader);

                if (currentEmploymentSector != null)
                {
                    // A new entity carries the incoming values, and Merge receives it together
                    // with the stored sector.
                    EmploymentSector updateEmploymentSector = EmploymentSectorFactory.CreateEmploymentSector(employmentSectorDTO.Description, employmentSectorDTO.MedianIncome);

                    //Evaluates if DTO is lockable
                    if (employmentSectorDTO.IsLocked)
                        updateEmploymentSector.Lock();
                    else
                        updateEmploymentSector.UnLock();

                    _employmentSectorRepository.Merge(currentEmploymentSector, updateEmploymentSector, serviceHeader);

                    int numberOfChanges = dbContextScope.SaveChanges(serviceHeader);

                    // Any non-negative change count, zero included, gives true, so an update that
                    // changes nothing still reports true.
                    return (numberOfChanges >= 0);
                }

                // False here means that no sector exists with the given Id.
                return false;
            }
        }

        /// <summary>
        /// The FindEmploymentSectors
        /// </summary>
        /// <param name="text">The text<see cref="string" /></param>
        /// <param name="pageIndex">The pageIndex<see cref="int" /></param>
        /// <param name="pageSize">The pageSize<see cref="int" /></param>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader" /></param>
        /// <returns>The <see cref="PageCollectionInfo{EmploymentSectorDTO}" /></returns>
        public PageCollectionInfo<EmploymentSectorDTO> FindEmploymentSectors(
            string text,
            int pageIndex,
            int pageSize,
            ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The full-text specification is built from the caller's text, and sorting by
                // SequentialId keeps the page order fixed between calls.
                var spec = EmploymentSectorSpecifications.EmploymentSectorFullText(text);
                var orderByList = new List<string>
                    {
                        "SequentialId"
                    };
                // Paging runs in the repository over entities, and the DTO mapping happens
                // afterwards on the returned page only.
                var pcoEmploymentSectorList = _employmentSectorRepository.AllMatchingPaged(
                    spec,
                    pageIndex,
                    pageSize,
                    orderByList,
                    true,
                    serviceHeader);

                if (pcoEmploymentSectorList != null)
                {
                    var employmentSectorList = pcoEmploymentSectorList.PageCollection.ProjectedAsCollection<EmploymentSectorDTO>();
                    // ItemsCount is the total number of matches across all pages, not just this
                    // page, so the caller can work out the page count.
                    int totalCount = pcoEmploymentSectorList.ItemsCount;

                    return new PageCollectionInfo<EmploymentSectorDTO>() { PageCollection = employmentSectorList, ItemsCount = totalCount };
                }

                // Null is passed on when the repository returns no page result.
                return null;
            }
        }

        /// <summary>
        /// The FindEmploymentSectors
        /// </summary>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader" /></param>
        /// <returns>The <see cref="List{EmploymentSectorDTO}" /></returns>
        public List<EmploymentSectorDTO> FindEmploymentSectors(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Every sector is loaded without filtering or paging and mapped as a whole list.
                List<EmploymentSector> employmentSectorList = _employmentSectorRepository.GetAll(serviceHeader);

                if (employmentSectorList != null)
                    return employmentSectorList.ProjectedAsCollection<EmploymentSectorDTO>();

                return null;
            }
        }

        /// <summary>
        /// The FindEmploymentSector
        /// </summary>
        /// <param name="employmentSectorId">The employmentSectorId<see cref="Guid" /></param>
        /// <param name="serviceHeader">The serviceHeader<see cref="ServiceHeader" /></param>
        /// <returns>The <see cref="EmploymentSectorDTO" /></returns>
        public EmploymentSectorDTO FindEmploymentSector(Guid employmentSectorId, ServiceHeader serviceHeader)
        {
            // An empty id returns null without opening a scope.
            if (employmentSectorId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The lookup runs by id inside a read-only scope, and a missing sector falls
                // through to null.
                var employmentSector = _employmentSectorRepository.Get(employmentSectorId, serviceHeader);

                if (employmentSector != null)
                {
                    return employmentSector.ProjectedAs<EmploymentSectorDTO>();
                }

                return null;
            }
        }

        #endregion Methods
    }
}
