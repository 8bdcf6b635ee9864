/*
 * Application service that adds, updates and reads inventory package types, which hold a
 * description and remarks. Before either write, the incoming DTO is projected to a binding model
 * and validated, and any errors are thrown together as a single InvalidOperationException. Each
 * write builds an entity through the factory and commits it by saving its own database context
 * scope. Reads run in a read-only scope, and the repository projects results to DTOs, with paged
 * queries ordered by SequentialId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.ControlModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.ControlModule.Aggregates.InventoryPackageTypeAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using LazyCache;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.ControlModule.Services
{
    public class InventoryPackageTypeAppService : IInventoryPackageTypeAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<InventoryPackageType> _inventoryPackageTypeRepository;

        public InventoryPackageTypeAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<InventoryPackageType> inventoryPackageTypeRepository)
        {
            if (dbContextScopeFactory == null) { throw new ArgumentNullException("dbContextScopeFactory"); }
            if (inventoryPackageTypeRepository == null) { throw new ArgumentNullException("inventoryPackageTypeRepository"); }

            _dbContextScopeFactory = dbContextScopeFactory;
            _inventoryPackageTypeRepository = inventoryPackageTypeRepository;
        }

        /// <summary>
        /// Validation happens before any scope is created, so invalid input never reaches the
        /// database.
        /// </summary>
        public async Task<InventoryPackageTypeDTO> AddNewInventoryPackageTypeAsync(InventoryPackageTypeDTO inventoryPackageTypeDTO, ServiceHeader serviceHeader)
        {
            var inventoryPackageTypeBindingModel = inventoryPackageTypeDTO.ProjectedAs<InventoryPackageTypeBindingModel>();
            inventoryPackageTypeBindingModel.ValidateAll();

            if (inventoryPackageTypeBindingModel.HasErrors)
            {
                // All validation messages are joined with newlines into one exception message, for
                // example two failed rules give a two-line message.
                throw new InvalidOperationException(string.Join(Environment.NewLine, inventoryPackageTypeBindingModel.ErrorMessages));
            }

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var entity = InventoryPackageTypeFactory.CreateInventoryPackageType(
                                    inventoryPackageTypeDTO.Description,
                                    inventoryPackageTypeDTO.Remarks);

                _inventoryPackageTypeRepository.Add(entity, serviceHeader);

                var saveChangesResult = await dbContextScope.SaveChangesAsync(serviceHeader);

                // Returns the projected entity only when the save reports more than zero changes;
                // otherwise the caller gets null.
                return saveChangesResult > 0 ? entity.ProjectedAs<InventoryPackageTypeDTO>() : null;
            }
        }

        /// <summary>
        /// Uses the same validation as add; the DTO's Id is not part of what the factory receives,
        /// so it matters only for the lookup.
        /// </summary>
        public async Task<bool> UpdateInventoryPackageTypeAsync(InventoryPackageTypeDTO inventoryPackageTypeDTO, ServiceHeader serviceHeader)
        {
            var inventoryPackageTypeBindingModel = inventoryPackageTypeDTO.ProjectedAs<InventoryPackageTypeBindingModel>();
            inventoryPackageTypeBindingModel.ValidateAll();

            if (inventoryPackageTypeBindingModel.HasErrors)
            {
                throw new InvalidOperationException(string.Join(Environment.NewLine, inventoryPackageTypeBindingModel.ErrorMessages));
            }

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var entity = await _inventoryPackageTypeRepository.GetAsync(inventoryPackageTypeDTO.Id, serviceHeader);
                if (entity != null)
                {
                    // Only Description and Remarks are carried into the detached entity, and Merge
                    // applies them to the loaded one.
                    var entityMod = InventoryPackageTypeFactory.CreateInventoryPackageType(
                                        inventoryPackageTypeDTO.Description,
                                        inventoryPackageTypeDTO.Remarks);

                    _inventoryPackageTypeRepository.Merge(entity, entityMod, serviceHeader);
                }

                // When the Id matches no entity, nothing is merged, and the result is true only if
                // the save still reports more than zero changes.
                return await dbContextScope.SaveChangesAsync(serviceHeader) > 0;
            }
        }

        public async Task<List<InventoryPackageTypeDTO>> FindInventoryPackageTypesAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Returns every package type projected to DTOs, with no filter or paging.
                return await _inventoryPackageTypeRepository.GetAllAsync<InventoryPackageTypeDTO>(serviceHeader);
            }
        }

        public async Task<PageCollectionInfo<InventoryPackageTypeDTO>> FindInventoryPackageTypesAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<InventoryPackageType> spec = InventoryPackageTypeSpecifications.DefaultSpec();

                var orderByProperties = new List<string> { "SequentialId" };

                return await _inventoryPackageTypeRepository.AllMatchingPagedAsync<InventoryPackageTypeDTO>(spec, pageIndex, pageSize, orderByProperties, true, serviceHeader);
            }
        }

        public async Task<PageCollectionInfo<InventoryPackageTypeDTO>> FindInventoryPackageTypesAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The text filter is built by the domain specification, and only the requested
                // page is projected.
                ISpecification<InventoryPackageType> spec = InventoryPackageTypeSpecifications.InventoryPackageTypeFullText(text);

                var orderByProperties = new List<string> { "SequentialId" };

                return await _inventoryPackageTypeRepository.AllMatchingPagedAsync<InventoryPackageTypeDTO>(spec, pageIndex, pageSize, orderByProperties, true, serviceHeader);
            }
        }

        public async Task<InventoryPackageTypeDTO> FindInventoryPackageTypeAsync(Guid inventoryPackageTypeId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Looks up one package type by Id and projects it to a DTO inside the read-only
                // scope.
                return await _inventoryPackageTypeRepository.GetAsync<InventoryPackageTypeDTO>(inventoryPackageTypeId, serviceHeader);
            }
        }
    }
}
