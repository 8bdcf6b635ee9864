// <summary>Archivo de implementación de la clase **InventoryMovementHistoryAppService** para la ubicación: MainBoundedContext.Application\ControlModule\Services\InventoryMovementHistoryAppService.cs</summary>

namespace Application.MainBoundedContext.ControlModule.Services
{
    using Application.MainBoundedContext.DTO;
    using Application.MainBoundedContext.DTO.ControlModule;
    using Application.MainBoundedContext.DTO.Extensions;
    using Domain.MainBoundedContext.ControlModule.Aggregates.InventoryMovementHistoryAgg;
    using Domain.Seedwork;
    using Domain.Seedwork.Specification;
    using Infrastructure.Crosscutting.Framework.Utils;
    using Valrezo.EntityFramework.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// <para>Clase <see cref="InventoryMovementHistoryAppService" />.</para>
    /// <para>Assembly: MainBoundedContext.Application.</para>
    /// <para>Ubicación: MainBoundedContext.Application\ControlModule\Services\InventoryMovementHistoryAppService.cs.</para>
    /// <para>Namespace <see cref="Application.MainBoundedContext.ControlModule.Services" />.</para>
    /// </summary>
    public class InventoryMovementHistoryAppService : IInventoryMovementHistoryAppService
    {
        #region Declaraciones

        /// <summary>
        /// Variable de clase <see cref="IDbContextScopeFactory" />.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;

        /// <summary>
        /// Variable de clase <see cref="InventoryMovementHistory" />.
        /// </summary>
        private readonly IRepository<InventoryMovementHistory> _inventoryMovementHistoryRepository;

        #endregion

        #region Constructores

        /// <summary>
        /// Inicializa una instancia de la clase <see cref="InventoryMovementHistoryAppService"/>
        /// </summary>
        /// <param name="dbContextScopeFactory">Variable <see cref="dbContextScopeFactory"/> de tipo <see cref="IDbContextScopeFactory"/> que representa el objeto DbContextScopeFactory.</param>
        /// <param name="inventoryMovementHistoryRepository">Variable del tipo <see cref="InventoryMovementHistory" /> que representa el repositorio de InventoryMovementHistory.</param>
        public InventoryMovementHistoryAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<InventoryMovementHistory> inventoryMovementHistoryRepository)
        {
            // Both dependencies are checked here so a missing one fails when the service is built,
            // not on the first call.
            if (dbContextScopeFactory == null)
            {
                throw new ArgumentNullException(nameof(dbContextScopeFactory));
            }

            if (inventoryMovementHistoryRepository == null)
            {
                throw new ArgumentNullException(nameof(inventoryMovementHistoryRepository));
            }

            _dbContextScopeFactory = dbContextScopeFactory;
            _inventoryMovementHistoryRepository = inventoryMovementHistoryRepository;
        }

        #endregion

        #region Métodos

        #region Public

        #region POST

        /// <summary>
        /// Agrega un nuevo registro al sistema de tipo <see cref="InventoryMovementHistory"/>.
        /// </summary>
        /// <param name="inventoryMovementHistoryDTO">Representa el objeto a insertar o agregar</param>
        /// <param name="serviceHeader">Encabezado de la petición del servicio <see cref="ServiceHeader" />.</param>
        /// <returns>Un objeto del tipo <see cref="InventoryMovementHistoryDTO"/> con los datos insertados en la base de datos.</returns>
        public async Task<InventoryMovementHistoryDTO> AddNewInventoryMovementHistoryAsync(InventoryMovementHistoryDTO inventoryMovementHistoryDTO, ServiceHeader serviceHeader)
        {
            // The scope must stay open until SaveChangesAsync finishes; returning the awaited
            // result from inside the using block keeps the dispose after the save.
            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                // Only these seven DTO fields reach the entity; any other value set on the
                // incoming DTO is ignored. Nothing here checks inventoryMovementHistoryDTO for
                // null, so a null argument fails on this line with a NullReferenceException.
                InventoryMovementHistory inventoryMovementHistory = InventoryMovementHistoryFactory.CreateInventoryMovementHistory(inventoryMovementHistoryDTO.InventoryId, inventoryMovementHistoryDTO.Details, inventoryMovementHistoryDTO.Quantity, inventoryMovementHistoryDTO.UnitCost, inventoryMovementHistoryDTO.Balance, inventoryMovementHistoryDTO.Source, inventoryMovementHistoryDTO.Destination);

                _inventoryMovementHistoryRepository.Add(inventoryMovementHistory, serviceHeader);

                // Returns null rather than throwing when SaveChangesAsync reports zero written
                // rows, so callers must check the result for null; the DTO is projected only after
                // saving, so it carries any values set during the save.
                return await dbContextScope.SaveChangesAsync(serviceHeader) > 0 ? inventoryMovementHistory.ProjectedAs<InventoryMovementHistoryDTO>() : null;
            }
        }

        /// <summary>
        /// Agrega un nuevo registro al sistema de tipo <see cref="InventoryMovementHistory"/>.
        /// </summary>
        /// <param name="inventoryMovementHistoryDTO">Representa el objeto a insertar o agregar</param>
        /// <param name="serviceHeader">Encabezado de la petición del servicio <see cref="ServiceHeader" />.</param>
        /// <returns>Un objeto del tipo <see cref="InventoryMovementHistoryDTO"/> con los datos insertados en la base de datos.</returns>
        public InventoryMovementHistoryDTO AddNewInventoryMovementHistory(InventoryMovementHistoryDTO inventoryMovementHistoryDTO, ServiceHeader serviceHeader)
        {
            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                InventoryMovementHistory inventoryMovementHistory = InventoryMovementHistoryFactory.CreateInventoryMovementHistory(inventoryMovementHistoryDTO.InventoryId, inventoryMovementHistoryDTO.Details, inventoryMovementHistoryDTO.Quantity, inventoryMovementHistoryDTO.UnitCost, inventoryMovementHistoryDTO.Balance, inventoryMovementHistoryDTO.Source, inventoryMovementHistoryDTO.Destination);

                _inventoryMovementHistoryRepository.Add(inventoryMovementHistory, serviceHeader);

                // Returns null when SaveChanges writes no rows, the same as the async overload;
                // both overloads must stay in step because they build the entity from the same DTO
                // fields in the same order.
                return dbContextScope.SaveChanges(serviceHeader) > 0 ? inventoryMovementHistory.ProjectedAs<InventoryMovementHistoryDTO>() : null;
            }
        }

        #endregion

        #region GET

        /// <summary>
        /// Obtiene todos los <see cref="InventoryMovementHistory" /> existentes
        /// </summary>
        /// <param name="serviceHeader">Encabezado de la petición del servicio <see cref="ServiceHeader" />.</param>
        /// <returns>Lista de objetos <see cref="InventoryMovementHistoryDTO" /> que representa la lista de InventoryMovementHistory</returns>
        public async Task<List<InventoryMovementHistoryDTO>> FindInventoryMovementHistoriesAsync(ServiceHeader serviceHeader)
        {
            // A read-only scope is enough because nothing is saved; the await stays inside the
            // using so the scope is not disposed before the query completes.
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Returns every stored entry with no paging, so the result grows with the whole
                // history table.
                return await _inventoryMovementHistoryRepository.GetAllAsync<InventoryMovementHistoryDTO>(serviceHeader);
            }
        }

        /// <summary>
        /// Obtiene los registros paginados existentes de tipo <see cref="InventoryMovementHistory" /> basado en la especificación <see cref="InventoryMovementHistorySpecifications"/>.
        /// </summary>
        /// <param name="pageIndex">Una variable del tipo <see cref="int" /> que representa el indice de la página.</param>
        /// <param name="pageSize">Una variable del tipo <see cref="int" /> que representa el tamaño de la página.</param>
        /// <param name="serviceHeader">Encabezado de la petición del servicio <see cref="ServiceHeader" />.</param>
        /// <returns>
        /// Un objeto del tipo <see cref="PageCollectionInfo{InventoryMovementHistoryDTO}" /> que contiene la
        /// lista paginada de objetos <see cref="InventoryMovementHistoryDTO" /> encontrados.
        /// </returns>
        public async Task<PageCollectionInfo<InventoryMovementHistoryDTO>> FindInventoryMovementHistoriesAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The default specification is used so this overload pages the whole history with
                // no filter.
                ISpecification<InventoryMovementHistory> spec = InventoryMovementHistorySpecifications.DefaultSpec();

                // "SequentialId" is passed in the navigation properties list that the repository
                // receives for the paged query; the three paged overloads use the same single
                // entry.
                List<string> navigationProperties = new List<string>() { "SequentialId" };

                return await _inventoryMovementHistoryRepository.AllMatchingPagedAsync<InventoryMovementHistoryDTO>(spec, pageIndex, pageSize, navigationProperties, false, serviceHeader);
            }
        }

        /// <summary>
        /// Obtiene una página de <see cref="InventoryMovementHistory" />.
        /// </summary>
        /// <param name="text">Una variable del tipo <see cref="string" /> que representa el texto a consultar - Filter.</param>
        /// <param name="pageIndex">Una variable del tipo <see cref="int" /> que representa el indice de la página.</param>
        /// <param name="pageSize">Una variable del tipo <see cref="int" /> que representa el tamaño de la página.</param>
        /// <param name="serviceHeader">Encabezado de la petición del servicio <see cref="ServiceHeader" />.</param>
        /// <returns>Objeto de tipo <see cref="PageCollectionInfo{InventoryMovementHistoryDTO}" /></returns>
        public async Task<PageCollectionInfo<InventoryMovementHistoryDTO>> FindInventoryMovementHistoriesAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The text filter is handed to the specification as given, so what an empty or
                // null text matches depends on InventoryMovementHistorySpecifications.FullText.
                ISpecification<InventoryMovementHistory> spec = InventoryMovementHistorySpecifications.FullText(text);

                List<string> navigationProperties = new List<string>() { "SequentialId" };

                return await _inventoryMovementHistoryRepository.AllMatchingPagedAsync<InventoryMovementHistoryDTO>(spec, pageIndex, pageSize, navigationProperties, false, serviceHeader);
            }
        }


        /// <summary>
        /// Obtiene una página de <see cref="InventoryMovementHistory" />.
        /// </summary>
        /// <param name="inventoryId">Una variable del tipo <see cref="Guid"/> que representa el inventario a inventariar o consultar.</param>
        /// <param name="text">Una variable del tipo <see cref="string" /> que representa el texto a consultar - Filter.</param>
        /// <param name="pageIndex">Una variable del tipo <see cref="int" /> que representa el indice de la página.</param>
        /// <param name="pageSize">Una variable del tipo <see cref="int" /> que representa el tamaño de la página.</param>
        /// <param name="serviceHeader">Encabezado de la petición del servicio <see cref="ServiceHeader" />.</param>
        /// <returns>Objeto de tipo <see cref="PageCollectionInfo{InventoryMovementHistoryDTO}" /></returns>
        public async Task<PageCollectionInfo<InventoryMovementHistoryDTO>> FindInventoryMovementHistoriesAsync(Guid inventoryId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Restricts the search to one inventory item as well as the text; an empty Guid is
                // passed through unchecked.
                ISpecification<InventoryMovementHistory> spec = InventoryMovementHistorySpecifications.FullText(inventoryId, text);

                List<string> navigationProperties = new List<string>() { "SequentialId" };

                // Unlike the other paged searches, this one passes true where they pass false for
                // the same argument of AllMatchingPagedAsync; keep that difference in mind when
                // copying one query to build another.
                return await _inventoryMovementHistoryRepository.AllMatchingPagedAsync<InventoryMovementHistoryDTO>(spec, pageIndex, pageSize, navigationProperties, true, serviceHeader);
            }
        }

        /// <summary>
        /// Obtiene el <see cref="InventoryMovementHistory" /> basado en el identificador <paramref name="inventoryMovementHistoryId"/>
        /// </summary>
        /// <param name="inventoryMovementHistoryId">Id del InventoryMovementHistory</param>
        /// <param name="serviceHeader">Encabezado de la petición del servicio <see cref="ServiceHeader" />.</param>
        /// <returns>Objeto del tipo <see cref="InventoryMovementHistoryDTO" /> con los datos del InventoryMovementHistory basado en el identificador <paramref name="inventoryMovementHistoryId"/></returns>
        public async Task<InventoryMovementHistoryDTO> FindInventoryMovementHistoryAsync(Guid inventoryMovementHistoryId, ServiceHeader serviceHeader)
        {
            // The DTO comes straight from the repository; the outcome for an unknown id depends on
            // GetAsync.
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return await _inventoryMovementHistoryRepository.GetAsync<InventoryMovementHistoryDTO>(inventoryMovementHistoryId, serviceHeader);
            }
        }

        #endregion

        #endregion

        #endregion
    }
}
